/*
 * Declares an empty model type for SelfInfoViewControl's model slot in FrameBaseControler.
 */
using UnityEngine;

public class SelfInfoViewModel : FrameBaseModel
{
}
