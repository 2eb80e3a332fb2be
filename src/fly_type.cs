public enum fly_type
{
    Coin,
    Gem,
    exp
}
