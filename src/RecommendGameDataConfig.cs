/*
 * Shapes of the recommended-games JSON: a Games list of items, each with store links, a banner, a
 * weight and an enabled flag.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RecommendGameDataConfig
{
    public List<RecommendGameItem> Games;
}

[Serializable]
public class RecommendGameItem
{
    public string Name;
    public string BundleIdentifier;
    public bool Enable;
    public float Weight;
    public string AppStoreUrl;
    public string GooglePlayUrl;
    public string BannerImageUrl;
}
