public enum DrivingLicense
{
    D,
    C,
    B,
    A,
    S,
    None
}
