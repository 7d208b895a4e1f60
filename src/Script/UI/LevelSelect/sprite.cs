/*
 * Holds a single string under the name Sprite, readable anywhere but settable only within the same
 * assembly.
 */
namespace Script.UI.LevelSelect
{
    public class sprite
    {
        public string Sprite { get; internal set; }
    }
}
