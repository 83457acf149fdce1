namespace MelriTix
{
    /// <summary>
    /// One cell of the grid that the token keeps between runs (EffectPluginConfigToken.LastGrid).
    /// </summary>
    public class Origins
    {
    }
}
