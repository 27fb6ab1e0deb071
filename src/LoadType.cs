/// <summary>
/// Four load modes. Normal is 0, the value of an unset field.
/// </summary>
public enum LoadType
{
    Normal = 0,
    Additive = 1,
    Async = 2,
    AdditiveAsync = 3
}
