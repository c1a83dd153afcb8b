/*
 * Serializable pairs that bundle a button with its image or text label for assignment.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DorteTor {
    [Serializable]
    public class ImageButton
    {
        public AtlasImage Image;
        public Button Button;
    }

    [Serializable]
    public class TextButton
    {
        public Text Label;
        public Button Button;
    }
}
