/*
 * Serializable app settings plus each player's name, color and buzz key; Players always has four
 * slots, which start null.
 */
using System;
using System.Windows.Input;
using System.Windows.Media;

namespace BuzzInBuddy
{
  [Serializable]
  public class Settings
  {
    public Color BackColor { get; set; }
    public int MousePlayer { get; set; }
    public PlayerSet[] Players { get; }
    public Key ClearKey { get; set; }
    public Settings() => Players = new PlayerSet[4];
  }

  public class PlayerSet
  {
    public Color Color { get; set; }
    public Key Key { get; set; }
    public string Name { get; set; }
    public PlayerSet() => Name = "";
  }
}
