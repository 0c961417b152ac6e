/*
 * Serializable group of sprite lists for one background set; SpriteManager.UpdateSprite reads its
 * first bg and bottom sprites and every fo and ornament sprite.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class GameBackgroundSpriteInfo
{
  public List<Sprite> bgList = new List<Sprite>();
  public List<Sprite> bottomList = new List<Sprite>();
  public List<Sprite> foList = new List<Sprite>();
  public List<Sprite> ornamentList = new List<Sprite>();
}
