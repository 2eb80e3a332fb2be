public enum DrivingLicense
{
    None,
    D,
    C,
    B,
    A,
    S
}
