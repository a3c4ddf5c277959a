/*
 * Empty model type that fills HallControl's model type parameter.
 */
using UnityEngine;


public class HallModel : FrameBaseModel {
}
