/// <summary>
/// The game's callback shapes: a plain action, an action taking a value, and functions returning a
/// float or a value.
/// </summary>
public delegate void callback();
public delegate void callback<T>(T value);
public delegate float floatCallback();
public delegate T ReturnCallback<T>();
