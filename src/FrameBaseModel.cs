/*
 * Empty component that controllers add to a UI object as its model.
 */
using UnityEngine;

public class FrameBaseModel : MonoBehaviour
{ 

}
