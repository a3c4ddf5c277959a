/*
 * On the first ShowView, builds the UI from the prefab at path under Resources, parents it to the
 * canvas, adds the viewer and model components and leaves it inactive until the viewer shows it.
 * Dispose destroys the object, so a later ShowView builds a fresh one.
 */
using UnityEngine;

public class FrameBaseControlerPackage {

}

public class FrameBaseControler<mod, vie> : FrameBaseControlerPackage 
    where mod : FrameBaseModel
    where vie : FrameBaseViewer
{
    protected string path;
    protected string name;
    protected vie viewer;
    protected mod model;
    protected GameObject UIGO;
    protected GameObject canvas;

    public FrameBaseControler(string path, string name, GameObject Canvas) {
        this.path = path;
        this.name = name;

        canvas = Canvas;
    }
    protected virtual void NewUI() {
        UIGO = GameObject.Instantiate(Resources.Load<GameObject>(path), canvas.transform);
        viewer = UIGO.AddComponent<vie>();
        model = UIGO.AddComponent<mod>();

        UIGO.SetActive(false);
    }
    public virtual void ShowView(bool isforce = true) {
        if (UIGO == null) {
            NewUI();
        }
        viewer.ShowView(isforce);
    }
    /// <summary>
    /// Needs a prior ShowView, since viewer is set only in NewUI.
    /// </summary>
    public void Close() {
        viewer.Close();
    }
    public void Dispose() {
        GameObject.Destroy(UIGO);
        UIGO = null;
    }
    
}
