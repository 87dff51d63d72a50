//how a knot keeps its two handles: Free leaves them, Aligned keeps them on one line, Mirrored also keeps them the same length
public enum BezierControlPointMode
{
    Free,
    Aligned,
    Mirrored
}
