/// <summary>
/// Comparer handed to SanguoPlayer.mySortList: a positive result puts the first item after the
/// second, a negative one before it.
/// </summary>
public delegate int CallbackList<T1, T2>(T1 arg1, T2 arg2);
