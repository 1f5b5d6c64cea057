/// <summary>
/// Origin corner used when converting to normalized screen rects
/// </summary>
public enum ScreenSpace
{
	TLOrigin	= 0,
	BLOrigin	= 1
}
