//what a walker does at the end of the spline
public enum SplineWalkerMode
{
    Once,
    Loop,
    PingPong
}
