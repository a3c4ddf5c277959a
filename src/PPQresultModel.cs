/*
 * Declares an empty model type for PPQresultControl's model slot in FrameBaseControler.
 */
using UnityEngine;

public class PPQresultModel : FrameBaseModel
{
}
