/*
 * Caches sprites, textures and audio clips from fixed Resources folders in static dictionaries,
 * loading all three on the first lookup of any kind. Names are stored and looked up upper-cased,
 * so lookups ignore case.
 */
using System.Collections.Generic;
using UnityEngine;

public class SpriteLoader
{
    private static bool isLoaded;
    private static string spritePath = "Sprites-Prototype/TempUsed";
    private static string audioPath = "Audio";
    /// <summary>
    /// Subclasses can replace the dictionary, but only this class reads it.
    /// </summary>
    protected static Dictionary<string, Sprite> stringToSpriteMap { private get; set; }

    protected static Dictionary<string, Texture> stringToTextureMap { private get; set; }

    protected static Dictionary<string, AudioClip> stringToAudioMap { private get; set; }

    protected static void LoadSprites(string spriteDirectoryPath)
    {
        stringToSpriteMap = new Dictionary<string, Sprite>();

        Sprite[] spriteArray = Resources.LoadAll<Sprite>(spriteDirectoryPath);

        foreach (Sprite sprite in spriteArray)
        {
            // Upper-casing can make two asset names collide, and the one loaded later wins.
            stringToSpriteMap[sprite.name.ToUpper()] = sprite;
        }
        isLoaded = true;
    }

    protected static void LoadTextures(string spriteDirectoryPath)
    {
        stringToTextureMap = new Dictionary<string, Texture>();

        Texture[] textureArray = Resources.LoadAll<Texture>(spriteDirectoryPath);

        foreach (Texture texture in textureArray)
        {
            stringToTextureMap[texture.name.ToUpper()] = texture;
        }
    }
    protected static void LoadAudio(string directoryPath)
    {
        stringToAudioMap = new Dictionary<string, AudioClip>();

        AudioClip[] audioArray = Resources.LoadAll<AudioClip>(directoryPath);

        foreach (AudioClip audio in audioArray)
        {
            stringToAudioMap[audio.name.ToUpper()] = audio;
        }
    }

    public static AudioClip GetAudioFromName(string clipName)
    {
        if(!isLoaded)
        {
            Initialize();
        }

        // A name missing from the folder throws KeyNotFoundException, and a null name throws on
        // ToUpper; only GetSpriteFromName returns null in those cases.
        return stringToAudioMap[clipName.ToUpper()];
    }

    public static Texture GetTextureFromName(string textureName)
    {
        if (!isLoaded)
        {
            Initialize();
        }

        return stringToTextureMap[textureName.ToUpper()];
    }

    public static Sprite GetSpriteFromName(string spriteName)
    {
        if (!isLoaded)
        {
            Initialize();
        }

        if (spriteName == null)
        {
            return null;
        }

        if (!stringToSpriteMap.ContainsKey(spriteName.ToUpper()))
        {
            return null;
        }
        return stringToSpriteMap[spriteName.ToUpper()];
    }

    /// <summary>
    /// Sprites and textures come from the same folder and audio from its own; each call builds
    /// fresh dictionaries.
    /// </summary>
    private static void Initialize()
    {
        LoadSprites(spritePath);
        LoadTextures(spritePath);
        LoadAudio(audioPath);
        isLoaded = true;
    }
}
