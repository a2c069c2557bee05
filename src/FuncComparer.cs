/*
 * Adapts a comparison delegate to IComparer<T>, so Compare returns exactly what the wrapped
 * function returns.
 */
using System;
using System.Collections.Generic;

public class FuncComparer<T> : IComparer<T>
{
    private readonly Func<T, T, int> func;

    public FuncComparer(Func<T, T, int> comparerFunc)
    {
        func = comparerFunc;
    }

    public int Compare(T x, T y)
    {
        return func(x, y);
    }
}
