/*
 * Keeps one instance per concrete manager type in a static dictionary keyed by runtime type. Awake
 * registers the first instance, and a later one of the same type destroys only its own component.
 * GetInst<T>() throws when T is unregistered, while the out overload returns false;
 * RemoveComponent only drops the entry.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
public class FrameBaseManager : MonoBehaviour {
    private static Dictionary<Type, FrameBaseManager> insts = new Dictionary<Type, FrameBaseManager>();
    public static bool GetInst<T>(out T obj) where T : FrameBaseManager {
        obj = null;
        if (insts.ContainsKey(typeof(T))) {
            obj = insts[typeof(T)] as T;
            return true;
        }
        else
            return false;
    }
    public static T GetInst<T>() where T : FrameBaseManager {
        return insts[typeof(T)] as T;
    }
    public static void RemoveComponent<T>() where T : FrameBaseManager {
        if (insts.ContainsKey(typeof(T)))
        {
            insts.Remove(typeof(T));
        }
    }
    protected void SingleModel() {
        if (!insts.ContainsKey(GetType()))
        {
            insts.Add(GetType(), this);
        }
        else
        {
            Destroy(this);
        }
    }

    protected virtual void Awake() {
        SingleModel();
    }
}
