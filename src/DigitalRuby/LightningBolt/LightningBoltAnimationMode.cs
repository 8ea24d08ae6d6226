/*
 * Names four lightning bolt animation modes, None through PingPong, valued 0 to 3.
 */
namespace DigitalRuby.LightningBolt
{
    public enum LightningBoltAnimationMode
    {
        None,
        Random,
        Loop,
        PingPong,
    }
}
