/*
 * Abstract base whose Awake calls InstatiateUI, where subclasses fill controlers; GetControler<T>
 * looks up the exact type T and returns null when nothing is registered.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public abstract class FrameUIManager :MonoBehaviour {
    protected Dictionary<Type, FrameBaseControlerPackage> controlers = new Dictionary<Type, FrameBaseControlerPackage>();
    protected abstract void InstatiateUI();
    protected virtual void Awake() {
        InstatiateUI();
    }
    protected T GetControler<T>() where T :FrameBaseControlerPackage {
        FrameBaseControlerPackage temp;
        if (controlers.TryGetValue(typeof(T),out temp)) {
            return temp as T;
        }
        return null;
    }
}
