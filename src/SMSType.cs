/// <summary>
/// The carrier the Android side reports: China Mobile, China Unicom or China Telecom.
/// </summary>
public enum SMSType
{
    NONE,
    CM,
    CU,
    CT,
}
