/*
 * Keeps one shared stack of reusable objects for each type argument T. Alloc pops the most
 * recently returned object; when the stack is empty it calls the supplied factory, or returns null
 * without one. Deloc pushes objects back for later reuse. The pool never creates objects itself
 * and never resets their state, so callers clear an object before returning it or after taking it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 对象池
/// </summary>
public class ObjectPool<T> where T : class
{
    protected ObjectPool()
    {
        _object_stack = new Stack<T>();
    }

    /// <summary>
    /// 内核对象
    /// </summary>
    private static ObjectPool<T> _instance;
    /// <summary>
    /// 引用对象
    /// </summary>
    /// <value>The instance.</value>
    public static ObjectPool<T> Instance
    {
        get
        {
            // Each closed type, e.g. ObjectPool<string>, has its own static field and so its own
            // pool.
            if (null == _instance)
            {
                _instance = new ObjectPool<T>();
            }
            return _instance;
        }
    }

    /// <summary>
    /// 对象集合
    /// </summary>
    private Stack<T> _object_stack;

    /// <summary>
    /// 分配对象
    /// </summary>
    /// <param name="func">分配对象方法</param>
    public T Alloc(ObjectEvent<T> func = null)
    {
        if (0 == _object_stack.Count)
        {
            if (null != func)
            {
                return func();
            }
            return default(T);
        }
        else
        {
            return _object_stack.Pop();
        }
    }

    /// <summary>
    /// 回收对象
    /// </summary>
    /// <param name="obj">对象</param>
    public void Deloc(T obj)
    {
        if (null == obj)
        {
            return;
        }

        _object_stack.Push(obj);
    }

    /// <summary>
    /// 回收对象列表
    /// </summary>
    /// <param name="objs">对象列表</param>
    public void Deloc(IEnumerable<T> objs)
    {
        if (null == objs)
        {
            return;
        }

        foreach (var obj in objs)
        {
            _object_stack.Push(obj);
        }
    }
}
