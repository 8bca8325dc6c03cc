/*
 * Serializable wrapper around a single list of booster strings.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class PlayerLevelBoosters
{
    public List<string> Boosters = new List<string>();
}
