/// <summary>
/// Plain callbacks with no, one or two arguments. Panels and ports keep them and call them when an
/// answer or a choice comes in.
/// </summary>
public delegate void Callback();

public delegate void Callback<T>(T arg);

public delegate void Callback<T1, T2>(T1 arg1, T2 arg2);
