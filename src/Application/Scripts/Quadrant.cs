/// <summary>
/// Four compass quarters, numbered 0 to 3 clockwise from Northeast.
/// </summary>
public enum Quadrant
{
    Northeast,
    Southeast,
    Southwest,
    Northwest
}
