/// <summary>
/// Enumerates four device kinds as short values numbered 0 through 3.
/// </summary>
public enum DeviceType : short{
	KYE_Joystick = 0,
	LenovoHS = 1,
	iPhone	= 2,
	LenovoRC = 3,
}
