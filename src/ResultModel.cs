/*
 * Declares an empty model type for ResultControl's model slot in FrameBaseControler.
 */
using UnityEngine;

public class ResultModel : FrameBaseModel
{
}
