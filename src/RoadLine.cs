/// <summary>
/// The two sides of the road: Left has x below 0, Right above 0.
/// </summary>
public enum RoadLine
{
	Left,
	Right
}
