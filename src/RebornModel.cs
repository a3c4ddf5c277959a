/*
 * Declares an empty model type for RebornlControl's model slot in FrameBaseControler.
 */
using UnityEngine;

public class RebornModel : FrameBaseModel
{
}
