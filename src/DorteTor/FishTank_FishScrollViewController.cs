/*
 * Shows one fish model at a time in the detail view and slides fish in and out. Two transform
 * groups take turns through a queue: EnterFish takes the next group, and ExitFish slides the
 * current fish out and returns its group, so an outgoing and an incoming fish can move at once.
 * Setup has to fill the queue before EnterFish, and DestroyFish clears everything and calls Setup
 * again.
 */
using System;
using System.Collections.Generic;
using BaseFrame;
using DG.Tweening;
using DorteTor.Data;
using UniRx;
using UnityEngine;

namespace DorteTor
{
    public class FishTank_FishScrollViewController : MonoBehaviour
    {
        [Serializable]
        public class TransformGroup
        {
            public Transform Move;
            public Transform Rotate;
        }

        /// <summary>
        /// Published true while an exit slide runs, and false when it ends or DestroyFish cuts it
        /// short.
        /// </summary>
        public struct BusyMessage
        {
            public bool IsBusy;

            public BusyMessage(bool isBusy)
            {
                this.IsBusy = isBusy;
            }
        }

        [SerializeField] private TransformGroup _first;
        [SerializeField] private TransformGroup _second;

        private Transform _fishTrans;
        private TransformGroup _currentTransGroup;
        private readonly Queue<TransformGroup> _transformQueue = new Queue<TransformGroup>();

        private const float MOVE_DISTANCE = 2f;
        /// <summary>
        /// Holds the current fish and any fish still sliding out, so DestroyFish can despawn both.
        /// </summary>
        private readonly List<Transform> _spawnedFishList = new List<Transform>(2);

        private BaseFrame.FF_FishAni _fishAni;

        [SerializeField]
        private float _fishMoveDuration = 0.4f;

        public Transform RotateTransform {
            get { return _currentTransGroup.Rotate; }
        }

        public void Setup() {
            _fishTrans = null;
            _transformQueue.Clear();
            _spawnedFishList.Clear();

            _transformQueue.Enqueue(_first);
            _transformQueue.Enqueue(_second);
        }

        public void EnterFish(int fishIndex) {
            var fishData = tb_Fish.Manager.GetItemByIndex(fishIndex);

            _fishTrans = BF_Singleton_MonoBehaviour<BF_PoolManager>.Instance.SpawnFish(fishIndex, true);
            _spawnedFishList.Add(_fishTrans);

            _fishAni = _fishTrans.gameObject.AddOrGetComponent<FF_FishAni>();
            _fishAni.SetFishAni(fishData.FishType);
            _fishAni.PlayAni(eFishAni.f_swim);

            _currentTransGroup = _transformQueue.Dequeue();
            _currentTransGroup.Move.localPosition = Vector3.zero;
            _currentTransGroup.Rotate.localRotation = Quaternion.identity;

            _fishTrans.SetParentLocalReset(_currentTransGroup.Rotate);

            var boxCollider = _fishTrans.GetComponentInChildren<BoxCollider>();
            // Offsets the fish by its box collider's centre, rotated into place, so the rotate
            // transform turns it about that centre.
            _fishTrans.localPosition = boxCollider.transform.localRotation * -boxCollider.center;

            // The group starts 2 units to the right and tweens back to 0.
            _currentTransGroup.Move.SetLocalPositionX(MOVE_DISTANCE);
            _currentTransGroup.Move.DOLocalMoveX(0f, _fishMoveDuration);
        }

        public void ExitFish() {
            MessageBroker.Default.Publish(new BusyMessage(true));

            // Captured because a following EnterFish replaces _fishTrans before this slide
            // finishes.
            var tempFish = _fishTrans;
            _currentTransGroup.Move.DOLocalMoveX(-MOVE_DISTANCE, _fishMoveDuration).OnComplete(() => {
                MessageBroker.Default.Publish(new BusyMessage(false));

                BF_Singleton_MonoBehaviour<BF_PoolManager>.Instance.DeSpawn(BF_PoolManager.ePoolMgrCategory.Fish, tempFish);
                _spawnedFishList.Remove(tempFish);
            });

            _transformQueue.Enqueue(_currentTransGroup);
        }

        public void DestroyFish() {
            // DOKill does not complete the tweens, so the exit callbacks never run; their busy
            // reset and despawns happen here instead.
            _first.Move.DOKill();
            _second.Move.DOKill();
            MessageBroker.Default.Publish(new BusyMessage(false));
            
            foreach (var spawnedFish in _spawnedFishList) {
                BF_Singleton_MonoBehaviour<BF_PoolManager>.Instance.DeSpawn(BF_PoolManager.ePoolMgrCategory.Fish, spawnedFish);
            }

            _spawnedFishList.Clear();
            Setup();
        }

        public Collider GetFishCollider() {
            return _fishTrans.GetComponentInChildren<Collider>();
        }
    }
}
