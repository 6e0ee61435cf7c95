/// <summary>
/// Coin purchase kinds: none, five store packs, then two gift kinds.
/// </summary>
public enum CoinItemType
{
    Coin_None,
    Coin_200,
    Coin_700,
    Coin_1500,
    Coin_3000,
    Coin_5000,
    Coin_BeginnerGift,
    Coin_Yimao,
}
