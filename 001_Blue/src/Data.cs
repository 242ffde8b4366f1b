/*
 * Loads every compiled .xnb asset under the content root and sorts it by runtime type into four
 * static dictionaries. Each asset is keyed by its lowercase file name, without folders or
 * extension. Assets of any other type are loaded but not kept.
 */
using System;
using System.Collections.Generic;
using System.IO;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;

#region Assets

public static class Data
{
    public const string ExtMap = ".jmp";
    public const string ExtLocalisation = ".loc";
    public static Dictionary<string, Texture2D> Texture = new Dictionary<string, Texture2D>();
    public static Dictionary<string, SpriteFont> Font = new Dictionary<string, SpriteFont>();
    public static Dictionary<string, Effect> Effect = new Dictionary<string, Effect>();
    public static Dictionary<string, SoundEffect> Sfx = new Dictionary<string, SoundEffect>();

    public static void LoadAll(ContentManager content)
    {
        string[] files = Directory.GetFiles(content.RootDirectory, "*.xnb", SearchOption.AllDirectories);
        LoadFilesFromArray(files, content);
    }

    private static void LoadFilesFromArray(string[] files, ContentManager content)
    {
        // files
        foreach (string f in files)
        {
            // path
            string assetPath = f.Substring(f.IndexOf(content.RootDirectory) + content.RootDirectory.Length + 1);
            // Cuts the root, its separator and the extension, giving the name ContentManager.Load
            // expects: with root Content, Content\Textures\Player.xnb becomes Textures\Player,
            // later keyed as player.
            assetPath = assetPath.Remove(assetPath.LastIndexOf(".xnb"), ".xnb".Length);

            // get asset
            object asset = content.Load<object>(assetPath);

            // add asset
            try
            {
                // Add throws on a duplicate key and the empty catch drops it, so the first of two
                // same-named files keeps the key; a failing Load is outside the try.
                if (asset is Texture2D)
                    Texture.Add(assetPath.Substring(assetPath.LastIndexOf('\\') + 1).ToLower(), (asset as Texture2D));
                else if (asset is SpriteFont)
                    Font.Add(assetPath.Substring(assetPath.LastIndexOf('\\') + 1).ToLower(), (asset as SpriteFont));
                else if (asset is Effect)
                    Effect.Add(assetPath.Substring(assetPath.LastIndexOf('\\') + 1).ToLower(), (asset as Effect));
                else if (asset is SoundEffect)
                    Sfx.Add(assetPath.Substring(assetPath.LastIndexOf('\\') + 1).ToLower(), (asset as SoundEffect));
            }
            catch (Exception) { }
        }
    }
}

#endregion
