namespace Bravivio
{
    public class Reward
    {
    }
}
