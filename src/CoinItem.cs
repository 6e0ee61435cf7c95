/*
 * Plain data record pairing a coin item type with a count and a price.
 */
using UnityEngine;

public class CoinItem
{
    public CoinItemType type;
    public int count;
    public int price;
}
