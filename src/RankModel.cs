/*
 * Declares an empty model type for RankControl's model slot in FrameBaseControler.
 */
using UnityEngine;

public class RankModel : FrameBaseModel
{
}
