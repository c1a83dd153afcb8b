/*
 * Indexes the view's child Text, Button, Image, RawImage and RectTransform components into maps
 * keyed by GameObject name, built on demand. Derived views can then remove indexed children, and
 * the maps are torn down when Unity destroys the view. Each InitInternal* call builds its map once
 * from GetComponentsInChildren. Each Remove* call destroys the whole child GameObject and drops
 * its key. Static helpers attach an object, a fresh prefab clone or a Resources prefab under a
 * parent while keeping its local transform.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace BaseFrame
{
    public class IBaseUi : ViewController
    {
        /// <summary>
        /// Public but hidden from the Inspector, so Unity still serializes the value while it
        /// cannot be edited there.
        /// </summary>
        [HideInInspector] 
        public BF_Enum.eGameUi m_eUi = BF_Enum.eGameUi.Null; // open할 때 지정
        [HideInInspector] 
        public BF_Enum.eGameBaseUi m_ePopupUi = BF_Enum.eGameBaseUi.Null;

        /// <summary>
        /// Each map stays null until its InitInternal* method runs, so derived code must call the
        /// matching init before reading it.
        /// </summary>
        public Dictionary<string, Button> Buttons { get; private set; }
        public Dictionary<string, Text> Labels { get; private set; }
        public Dictionary<string, Image> Sprites { get; private set; }
        public Dictionary<string, RectTransform> RectTransforms { get; private set; }
        public Dictionary<string, RawImage> Textures { get; private set; }
        /// <summary>
        /// Set only by OnDestroy, so code that keeps a reference to this view can tell it has been
        /// destroyed.
        /// </summary>
        public bool IsDestroyed { get; private set; }

        /// <summary>
        /// Overrides must call this base version, or the maps stay alive and IsDestroyed stays
        /// false.
        /// </summary>
        protected virtual void OnDestroy()
        {
            if (Labels != null)
            {
                Labels.Clear();
                Labels = null;
            }

            if (Buttons != null)
            {
                Buttons.Clear();
                Buttons = null;
            }

            if (Sprites != null)
            {
                Sprites.Clear();
                Sprites = null;
            }

            if (RectTransforms != null)
            {
                RectTransforms.Clear();
                RectTransforms = null;
            }

            if (Textures != null)
            {
                Textures.Clear();
                Textures = null;
            }

            IsDestroyed = true;
        }

        /// <summary>
        /// Builds the map once; later calls return at once even if children were added since.
        /// Inactive children are included because of the true argument, and when two objects share
        /// a name the first one returned keeps the key.
        /// </summary>
        protected void InitInternalLabel()
        {
            if (Labels != null)
                return;

            Labels = new Dictionary<string, Text>();
            var labelArr = GetComponentsInChildren<Text>(true);
            foreach (var label in labelArr)
            {
                if (Labels.ContainsKey(label.gameObject.name))
                    continue;

                Labels.Add(label.gameObject.name, label);
            }
        }

        /// <summary>
        /// Destroys the whole GameObject holding the label, not just the Text, and Unity carries
        /// out the destroy at the end of the frame while the key goes now. Entries in the other
        /// maps that point at components on that same object are left in place.
        /// </summary>
        protected void RemoveLabel(string key)
        {
            if (Labels == null || !Labels.ContainsKey(key))
                return;

            Destroy(Labels[key].gameObject); // child GO Destroy
            Labels.Remove(key);
        }

        protected void InitInternalButton()
        {
            if (Buttons != null)
                return;

            Buttons = new Dictionary<string, Button>();
            var buttonArr = GetComponentsInChildren<Button>(true);
            foreach (var button in buttonArr)
            {
                if (Buttons.ContainsKey(button.gameObject.name))
                    continue;

                Buttons.Add(button.gameObject.name, button);
            }
        }

        protected void RemoveButton(string key)
        {
            if (Buttons == null || !Buttons.ContainsKey(key))
                return;

            Destroy(Buttons[key].gameObject); // child GO Destroy
            Buttons.Remove(key);
        }

        protected void InitInternalSprite()
        {
            if (Sprites != null)
                return;

            Sprites = new Dictionary<string, Image>();
            var spriteArr = GetComponentsInChildren<Image>(true);
            foreach (var sprite in spriteArr)
            {
                if (Sprites.ContainsKey(sprite.gameObject.name))
                    continue;

                Sprites.Add(sprite.gameObject.name, sprite);
            }
        }

        protected void RemoveSprite(string key)
        {
            if (Sprites == null || !Sprites.ContainsKey(key))
                return;

            Destroy(Sprites[key].gameObject); // child GO Destroy
            Sprites.Remove(key);
        }
        
        protected void InitInternalTexture()
        {
            if (Textures != null)
                return;

            Textures = new Dictionary<string, RawImage>();
            var textureArr = GetComponentsInChildren<RawImage>(true);
            foreach (var button in textureArr)
            {
                if (Textures.ContainsKey(button.gameObject.name))
                    continue;

                Textures.Add(button.gameObject.name, button);
            }
        }

        protected void RemoveTexture(string key)
        {
            if (Textures == null || !Textures.ContainsKey(key))
                return;

            Destroy(Textures[key].gameObject); // child GO Destroy
            Textures.Remove(key);
        }
        
        protected void InitInternalRectTransforms()
        {
            if (RectTransforms != null)
                return;

            RectTransforms = new Dictionary<string, RectTransform>();
            // Every UI object carries a RectTransform, so this map covers every named object under
            // the view, including the view's own object.
            var rectTransformArr = GetComponentsInChildren<RectTransform>(true);
            foreach (var rectTrans in rectTransformArr)
            {
                if (RectTransforms.ContainsKey(rectTrans.gameObject.name))
                    continue;

                RectTransforms.Add(rectTrans.gameObject.name, rectTrans);
            }
        }

        protected void RemoveRectTransforms(string key)
        {
            if (RectTransforms == null || !RectTransforms.ContainsKey(key))
                return;

            Destroy(RectTransforms[key].gameObject); // child GO Destroy
            RectTransforms.Remove(key);
        }

        // ==========
        // Template
        // ==========
        public virtual void BaseUi_Refresh()
        {
        }
        
        // Parent 에 Child Object 를 붙인다.
        public static GameObject AddChild(GameObject parent, GameObject go)
        {
            // SetParent keeps the world pose by default, which would change the local values.
            // Saving them first and writing them back keeps the object's own local offset,
            // rotation and scale under the new parent. A null parent moves it to the scene root.
            var originLocalPos = go.transform.localPosition;
            var originLocalRotate = go.transform.localRotation;
            var originLocalScale = go.transform.localScale;
            
            go.transform.SetParent(parent != null ? parent.transform : null);

            // 원래 값을 입력
            go.transform.localPosition = originLocalPos;
            go.transform.localRotation = originLocalRotate;
            go.transform.localScale = originLocalScale;
            
            return go;
        }
        
        // Parent 에게 Object 를 생성한다.
        public static GameObject CreateChild(GameObject parent, GameObject prefab)
        {
            var go = Instantiate(prefab);
            
            return AddChild(parent, go);
        }

        public static GameObject CreateChildFromResources(GameObject parent, string assetPath)
        {
            // Resources.Load gives null for a missing path, and the as cast gives null for an
            // asset that is not a GameObject; either way CreateChild receives a null prefab.
            var prefab = Resources.Load(assetPath) as GameObject;

            return CreateChild(parent, prefab);
        }
    }
}
