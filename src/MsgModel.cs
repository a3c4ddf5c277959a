/*
 * Declares an empty model type so MsgControl can fill the model slot of FrameBaseControler.
 */
using UnityEngine;

public class MsgModel : FrameBaseModel
{
}
