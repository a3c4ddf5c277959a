using UnityEngine;

/// <summary>
/// Empty model for the daily sign-in screen.
/// Holds no data; the sign-in viewer writes DataManager directly.
/// </summary>
public class SignInModel : FrameBaseModel
{
}
