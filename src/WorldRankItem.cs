/// <summary>
/// A row of the world rank list; SharePanel only declares a field of this type.
/// </summary>
public class WorldRankItem
{
}
