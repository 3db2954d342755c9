/// <summary>
/// Callbacks that answer a yes/no question, e.g. whether a button should show or an item passes a
/// filter.
/// </summary>
public delegate bool CallbackB();

public delegate bool CallbackB<T>(T arg);
