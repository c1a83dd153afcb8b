/*
 * Initializes the title view only after one frame has passed and the app reports bInit, and it
 * skips all of this when it has already been initialized.
 */
using System.Collections;
using BaseFrame;
using UnityEngine;

namespace DorteTor
{
    public class TitleSceneController : SceneController
    {
        [SerializeField] private TitleViewController _titleViewController;


        public override void Initialize(Parameters parameters)
        {
            if (IsInited)
                return;

            base.Initialize(parameters);

            StartCoroutine(CoInitialize());
        }


        IEnumerator CoInitialize()
        {
            yield return null;

            // Polls every 0.01 seconds.
            while (BF_App.Instance.bInit == false)
                yield return new WaitForSeconds(0.01F);

            _titleViewController.Initialize();
        }
    }
}
