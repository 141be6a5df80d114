// Which page of an application a link points to.
public enum AppUrlType
{
    /// <summary>
    /// PlatformDefault is zero, the value an unset field holds.
    /// </summary>
    PlatformDefault,
    Undefined,
    Distribution,
    MyMajestyPromo
}
