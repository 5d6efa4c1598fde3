/*
 * Lazy singleton base: the first read of Instance builds one T with its parameterless constructor,
 * while Init, Release and Update are overridable hooks that callers run themselves.
 */
using UnityEngine;

public abstract class BaseManager<T> where T:new()
{
    private static T _instance;

    public static T Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new T();
            }
            return _instance;
        }
    }

    public virtual void Init()
    {
        Debug.Log(typeof(T).FullName + " 初始化完成");
    }
    public virtual void Release()
    {
        Debug.Log("释放 " + typeof(T).FullName);
    }
    public virtual void Update()
    {

    }
}
