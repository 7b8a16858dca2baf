/*
 * Holds the data for a project readme asset: an icon, a title and a list of sections, each with a
 * heading, body text and a link label and URL.
 */
using System;
using UnityEngine;

/// <summary>
/// The Readme asset used for displaying the ReadMe.asset file in the project panel as a custom
/// inspector. We take advantage of this so that the ReadMe is the first thing a developer sees when
/// they install the asset via the package manager.
/// </summary>
public class Readme : ScriptableObject
{
    public Texture2D icon;

    public string title;

    public Section[] sections;

    public bool loadedLayout;

    [Serializable]
    public class Section
    {
        /// <summary>
        /// Each field is a plain serialized string that is edited in the inspector.
        /// </summary>
        public string heading, text, linkText, url;
    }
}
