/*
 * Base product lookup that reports no ad-free purchase and no product; subclasses may override
 * both.
 */
using Core.Utils;
using Evrario.Purchasing;
using Evrario.Utils;
using UnityEngine;
using EvrarioIAP;

public class Products
{
    public virtual bool HasPurchasedNoAds()
    {
        return false;
    }

    public virtual string GetNoAdsProduct()
    {
        return null;
    }
}
