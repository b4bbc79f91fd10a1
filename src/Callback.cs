public delegate void Callback();
public delegate void Callback<T>(T arg1);
public delegate void Callback<T, X>(T arg1, X arg2);
public delegate void Callback<T, X, Y>(T arg1, X arg2, Y arg3);
public delegate void Callback<T, X, Y, Z>(T arg1, X arg2, Y arg3, Z arg4);
