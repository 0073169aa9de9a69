// Stand-in for Futile, the game's sprite layer: nodes, sprites and containers that keep what is
// set on them, and an atlas manager that loads atlases from the mod folder and looks elements up
// by name, failing for a name no loaded atlas holds, as Futile does.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;

public class FutileException : Exception
{
    public FutileException(string message) : base(message)
    {
    }
}

public static class Futile
{
    public static readonly FAtlasManager atlasManager = new();
}

public class FAtlasElement
{
    public string name;
    public string atlasPath;

    public FAtlasElement(string name, string atlasPath)
    {
        this.name = name;
        this.atlasPath = atlasPath;
    }
}

public class FAtlasManager
{
    /// <summary>The mod folder that ships beside the plug-in, where atlas paths are resolved.</summary>
    public static string modFolder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "mod");

    private readonly Dictionary<string, FAtlasElement> elements = new()
    {
        ["Futile_White"] = new FAtlasElement("Futile_White", null)
    };

    /// <summary>
    /// Reads the atlas data (atlasPath.txt, frames by name) and checks its image (atlasPath.png),
    /// then adds each frame as an element.
    /// </summary>
    public void LoadAtlas(string atlasPath)
    {
        string data = Path.Combine(modFolder, atlasPath + ".txt");
        if (!File.Exists(data) || !File.Exists(Path.Combine(modFolder, atlasPath + ".png")))
        {
            throw new FutileException($"Couldn't load the atlas [{atlasPath}] from {modFolder}");
        }
        foreach (Match frame in Regex.Matches(File.ReadAllText(data), "\"([^\"]+)\"\\s*:\\s*\\{\\s*\"frame\""))
        {
            string name = frame.Groups[1].Value;
            if (name.EndsWith(".png"))
            {
                name = name.Substring(0, name.Length - 4);
            }
            elements[name] = new FAtlasElement(name, atlasPath);
        }
    }

    public FAtlasElement GetElementWithName(string elementName) =>
        elements.TryGetValue(elementName, out var element) ? element : throw new FutileException($"Couldn't find element named '{elementName}'");
}

public class FShader
{
    public string name;

    public FShader(string name) => this.name = name;
}

public class FNode
{
    public float x, y, scaleX = 1f, scaleY = 1f, alpha = 1f;
    public bool isVisible = true;
    public FContainer container;

    public float scale
    {
        get => scaleX;
        set => scaleX = scaleY = value;
    }

    public void RemoveFromContainer() => container?.RemoveChild(this);
}

public class FContainer : FNode
{
    public readonly List<FNode> children = new();

    public void AddChild(FNode node)
    {
        node.RemoveFromContainer();
        children.Add(node);
        node.container = this;
    }

    public void RemoveChild(FNode node)
    {
        if (children.Remove(node))
        {
            node.container = null;
        }
    }
}

public class FFacetElementNode : FNode
{
    public FAtlasElement element;
    public Color color = Color.white;
    public FShader shader;
    public float anchorX = 0.5f, anchorY = 0.5f;
}

public class FSprite : FFacetElementNode
{
    public FSprite(string elementName, bool quadType = true)
    {
        element = Futile.atlasManager.GetElementWithName(elementName);
    }
}
