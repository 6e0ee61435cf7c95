/*
 * Holds a gift offer's price, name and list of item ids with counts.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine.UI;

public class BeginnerGift
{
    public float price;
    public string name;

    public class GiftItem
    {
        public int id;
        public int count;
    }

    public List<GiftItem> items;
}
