using UnityEngine;

/// <summary>
/// Empty model for the daily sign-in screen.
/// </summary>
public class SignInModel : FrameBaseModel
{
}
