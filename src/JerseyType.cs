/// <summary>
/// Jersey kinds numbered from 1, so the default 0 names neither.
/// </summary>
public enum JerseyType
{
    HomeJersey = 1,
    AwayJersey = 2
}
