/*
 * Model for the skin screen; it adds no state or behavior.
 */
using UnityEngine;

using UnityAction = UnityEngine.Events.UnityAction;

public class SkinModel : FrameBaseModel
{

}
