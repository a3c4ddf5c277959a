/*
 * Opens a message box and wires its buttons so that Dispose runs before any caller callback on OK
 * or cancel; base.ShowView runs first, then the callbacks and the text go to the viewer.
 */
using UnityEngine;
using UnityEngine.Events;

public class MsgControl : FrameBaseControler<MsgModel, MsgViewer>
{
    public MsgControl(string path, string name, GameObject Canvas) : base(path, name, Canvas)
    {
    }

    public void ShowView(string text, UnityAction okCb = null, UnityAction cancelCb = null, bool isforce = true)
    {
        base.ShowView(isforce);
        bool noti = false;
        // With no OK callback the box becomes a notice: noti makes the viewer hide Cancel and
        // center OK.
        if (okCb == null)
        {
            okCb = () => { Dispose(); };
            noti = true;
        }
        else
            okCb = new UnityAction(Dispose) + okCb;
        if (cancelCb == null)
        {
            cancelCb = () => { Dispose(); };
        }
        else
            cancelCb = new UnityAction(Dispose) + cancelCb;
        viewer.SetCallback(() =>{Dispose();okCb.Invoke();}, cancelCb,noti);
        viewer.SetText(text);

    }
}
