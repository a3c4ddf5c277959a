/// <summary>
/// Holds no data; the sign-in viewer writes DataManager directly.
/// </summary>
public class SignInModel : FrameBaseModel
{

}
