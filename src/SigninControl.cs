/*
 * Shows the sign-in view and gives the viewer a callback that ignores its argument and disposes
 * this controller.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

public class SigninControl : FrameBaseControler<SignInModel, SignInViewer>
{
    public SigninControl(string path, string name, GameObject Canvas) : base(path, name, Canvas)
    {
    }

    public override void ShowView(bool isforce = true)
    {
        base.ShowView(isforce);
        viewer.SetAction((s) => {
            Dispose();

        });

    }
}
