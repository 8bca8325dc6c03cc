/*
 * Serializable list of cross-promoted games, each with avatar and banner image names.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class cross_games
{
    public List<cross_game> Games = new List<cross_game>();
}

[Serializable]
public class cross_game
{
    public string AvatarImageName;
    public string BannerImageName;
}
