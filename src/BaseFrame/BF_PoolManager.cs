/*
 * Manages PathologicalGames spawn pools, one per ePoolMgrCategory, each named by the enum's text.
 * Init starts a coroutine that reads the pool table into PoolList, builds prefab pools only for
 * rows whose Category is "Effect", and reports progress to the loading stepper between the given
 * bar values. bLoaded is set once isAllLoad turns true. Afterwards the typed Spawn methods go
 * either straight to Spawn or through CustomSpawn, which creates a missing category pool and, when
 * a spawn throws, loads the prefab from Resources, registers it and retries. DeSpawn returns
 * instances to their category pool.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;
using PathologicalGames;
using UnityEngine;

using DorteTor;
using DorteTor.Data;

using BaseFrame;

namespace BaseFrame
{
    public class BF_PoolManager : BF_Singleton_MonoBehaviour<BF_PoolManager>
    {
        /// <summary>
        /// Set only by Init2 after the effect pools are built; once it is true, a later Init call
        /// skips the rebuild.
        /// </summary>
        [HideInInspector]
        public bool bLoaded;

        /// <summary>
        /// Filled by LoadingTimeCheckBegin and LoadingTimeCheckEnd around InitSpawnPool; mDelay
        /// holds the elapsed time.
        /// </summary>
        private DateTime mStartTime;
        private TimeSpan mDelay;

        private ILoadingStepper _loadingStepper;

        /// <summary>
        /// Loading bar range; InitSpawnPool maps its progress linearly from the start value to the
        /// end value.
        /// </summary>
        private float startLoadingBarValue;
        private float endLoadingBarValue;

        private bool isAllLoad;

        #region ## Variables ##

        /// <summary>
        /// Holds every row of the pool table and is filled in InitSpawnPool. CustomSpawn looks up
        /// UI prefab paths here, so UI spawns need Init to have run first.
        /// </summary>
        private List<tb_Pool> PoolList;

        #endregion

        #region ## Pool function ##

        public enum ePoolMgrCategory
        {
            Fish,
            Ui,
            Object,
            PlayerParts,
            PartnerParts,
            PlayerAccessories,
            PartnerAccessories,
            Effect,
            Map,
            Sky,
            Weapon,
            Story,
            MAX
        }

        /// <summary>
        /// The stepper and bar range are stored even when pools are already loaded. The loading
        /// coroutine starts only while bLoaded is still false.
        /// </summary>
        public void Init(ILoadingStepper loadingStepper, float startLoadingBarValue, float endLoadingBarValue)
        {
            _loadingStepper = loadingStepper;
            this.startLoadingBarValue = startLoadingBarValue;
            this.endLoadingBarValue = endLoadingBarValue;

            if (bLoaded)
            {
                return;
            }
            
            StartCoroutine(Init2());

        }

        /// <summary>
        /// Polls isAllLoad after each short wait, about once per frame, and marks the manager
        /// loaded when InitSpawnPool finishes.
        /// </summary>
        private IEnumerator Init2()
        {
            StartCoroutine(InitSpawnPool());

            while (!isAllLoad)
            {
                yield return new WaitForSeconds(0.001f);
            }

            bLoaded = true;
        }


        /// <summary>
        /// 추후 특정 리스폰 or Index로 가져오는 처리해서 사용
        /// </summary>
        /// <param name="_category">어떤 카테고리의 Prefab인지 구분하기 위함</param>
        /// <param name="_prefabName">해당하는 Prefab</param>
        /// <param name="_isResetTransform">LocalPosition.zero / LocalRotation.Identity 여부</param>
        /// <returns>Spawn한 GameObject의 Transform 반환</returns>
        public Transform Spawn(ePoolMgrCategory _category, string _prefabName, bool _isResetTransform = true)
        {
            // The pool is looked up by the enum's text, e.g. ePoolMgrCategory.Effect finds the
            // pool "Effect". With reset, the instance spawns at the origin with no rotation.
            if(_isResetTransform)
                return PoolManager.Pools[_category.ToString()].Spawn(_prefabName, Vector3.zero, Quaternion.identity);
            else
                return PoolManager.Pools[_category.ToString()].Spawn(_prefabName, true);
        }

        /// <summary>
        /// Fish prefabs are chosen by table index; CustomSpawn replaces the empty name with the
        /// Code of that fish row.
        /// </summary>
        public Transform SpawnFish(int _index, bool _isResetTransform = true)
        {
            return CustomSpawn(ePoolMgrCategory.Fish,    string.Empty,    _index,    _isResetTransform);
        }

        public Transform SpawnAccessories(ePoolMgrCategory _category,   string _prefabName,    bool _isResetTransform = true)
        {
            return CustomSpawn(_category,    _prefabName,    0,    _isResetTransform);
        }

        public Transform SpawnMap(string _prefabName,    bool _isResetTransform = true)
        {
            return CustomSpawn(ePoolMgrCategory.Map,    _prefabName,    0,    _isResetTransform);
        }

        public Transform SpawnParts(ePoolMgrCategory _category, string _prefabName, bool _isResetTransform = true)
        {
            return CustomSpawn(_category, _prefabName, 0, _isResetTransform);
        }

        public Transform SpawnStory(ePoolMgrCategory _category, string _prefabName, bool _isResetTransform = true)
        {
            return CustomSpawn(_category, _prefabName, 0, _isResetTransform);
        }


        /// <summary>
        /// Unlike most typed wrappers this skips CustomSpawn, so the prefab must already be
        /// registered in the pool, as InitSpawnPool does for Effect table rows.
        /// </summary>
        public Transform SpawnEffect(ePoolMgrCategory _category,    string _prefabName,    bool _isResetTransform = true)
        {
            return Spawn(_category, _prefabName, _isResetTransform);
        }

        public Transform SpawnSky(ePoolMgrCategory _category,     string _prefabName,     bool _isResetTransform = true)
        {
            return CustomSpawn(_category,    _prefabName,    0,    _isResetTransform);
        }

        public Transform SpawnWeapon(ePoolMgrCategory _category, string _prefabName, bool _isResetTransform = true)
        {
            return CustomSpawn(_category, _prefabName, 0, _isResetTransform);
        }

        public Transform SpawnObject(ePoolMgrCategory _category, string _prefabName, bool _isResetTransform = true)
        {
            return CustomSpawn(_category, _prefabName, 0, _isResetTransform);
        }


        public Transform SpawnUi(ePoolMgrCategory _category, string _prefabName, bool _isResetTransform = true)
        {
            return CustomSpawn(_category, _prefabName, 0, _isResetTransform);
        }
        
        /// <summary>
        /// Spawns from the Effect pool and places the instance under parent with the given local
        /// position and rotation. It then activates the instance and plays its root ParticleSystem,
        /// which must exist. The despawn back under the pool's transform is scheduled after
        /// duration seconds, so the caller does not return the instance itself.
        /// </summary>
        public Transform SpawnEffect(string prefabName, float duration, Vector3 pos, Quaternion rot, Transform parent)
        {
            SpawnPool pool = PoolManager.Pools[ePoolMgrCategory.Effect.ToString()];
            Transform tf = pool.Spawn(prefabName);
            tf.SetParentLocalReset(parent);
            tf.localPosition = pos;
            tf.localRotation = rot;
            tf.gameObject.SetActive(true);
            var ps = tf.GetComponent<ParticleSystem>();
            ps.Play();
            pool.Despawn(tf, duration, pool.transform);
            return tf;
        }

        /// <summary>
        /// Data.Load(_text)방식으로 가져온 오브젝트에 대한 Destroy를 진행한다.
        /// </summary>
        /// <param name="_category">UI와 별개로 사용되는 생성물을 구분해주는 Parameter</param>
        /// <param name="_inst">Spawn을 통해 돌려받은 Instance</param>
        public void DeSpawn(ePoolMgrCategory _category,    Transform _inst, float _seconds = 0.0f)
        {
            // Only instances the pool reports as spawned are returned, so null or already
            // despawned transforms are ignored. A positive delay schedules the despawn, zero or
            // less despawns at once, and both reparent the instance to the pool's transform.
            if (_inst != null && PoolManager.Pools[_category.ToString()].IsSpawned(_inst))
            {
                if (_seconds > 0.0f)
                {
                    PoolManager.Pools[_category.ToString()].Despawn(_inst, _seconds, PoolManager.Pools[_category.ToString()].transform);
                }
                else
                {
                    PoolManager.Pools[_category.ToString()].Despawn(_inst, PoolManager.Pools[_category.ToString()].transform);
                }
            }
        }

        #endregion
        

        IEnumerator InitSpawnPool()
        {
            LoadingTimeCheckBegin();

            // All rows are kept for later UI path lookups, but only Effect rows are preloaded
            // here.
            PoolList = TableData.Instance.GetPoolRaw().Values.ToList();

            List<tb_Pool> TempPrefabList = PoolList.FindAll(x => x.Category.Equals("Effect"));

            // The float total keeps the ratio clear of integer division. With 4 rows, start 0.2
            // and end 0.6, the second row gives (2/4)*0.4+0.2 = 0.4. With no Effect rows the loop
            // is skipped and loading ends at once.
            float totalCount = TempPrefabList.Count;
            int pooledCount = 0;

            isAllLoad = false;

            foreach (tb_Pool tempPrefab in TempPrefabList)
            {
                SpawnPool TempPool;
                // The pool for a row's category is created once and parented under this manager;
                // later rows of the same category reuse it.
                if (!PoolManager.Pools.ContainsKey(tempPrefab.Category))
                {
                    TempPool = PoolManager.Pools.Create(tempPrefab.Category);
                    TempPool.group.SetParent(transform);
                }
                else
                {
                    TempPool = PoolManager.Pools[tempPrefab.Category];
                }

                GameObject LoadObj = Resources.Load(tempPrefab.Path + tempPrefab.PrefabName) as GameObject;
                // A row whose prefab is missing from Resources is skipped but still counted, so
                // the bar still reaches its end value.
                if (LoadObj)
                {
                    PrefabPool prefabPool = new PrefabPool(LoadObj.transform);
                    prefabPool.preloadAmount = tempPrefab.PreloadAmount;
                    // The table stores these flags as integers, and any nonzero value means true.
                    prefabPool.limitInstances = tempPrefab.LimitInstances == 0 ? false : true;
                    prefabPool.limitAmount = tempPrefab.LimitAmount;
                    prefabPool.limitFIFO = tempPrefab.LimitFIFO == 0 ? false : true;
                    TempPool.CreatePrefabPool(prefabPool);
                }

                pooledCount++;

                _loadingStepper.SetLoadingStep((pooledCount / totalCount) * (endLoadingBarValue - startLoadingBarValue) + startLoadingBarValue);

                yield return new WaitForSeconds(0.0001f);
            }

            Resources.UnloadUnusedAssets();

            LoadingTimeCheckEnd("SpawnPool List : ");

            // Ends the polling loop in Init2.
            isAllLoad = true;
        }


        #region ## Debug function ##

        public void LoadingTimeCheckBegin()
        {
            mStartTime = System.DateTime.Now;
        }

        public void LoadingTimeCheckEnd(string _fuctionName)
        {
            mDelay = System.DateTime.Now - mStartTime;
        }

        #endregion

        #region ## Custom Spawn Function ##

        private Transform CustomSpawn(ePoolMgrCategory _category, string _prefabName, int _index, bool _isResetTransform)
        {
            SpawnPool pool;

            Transform inst;

            // Category defaults are no preload, no instance limit, limit amount 5 and FIFO on;
            // Fish raises the amount to 100 and Effect to 10. Each case sets the Resources folder
            // that is prepended to the prefab name, e.g. Map with name X loads
            // "Prefabs\\0_Pool\\Map\\X".
            string prefabPath = string.Empty;
            string prefabName = _prefabName;
            int preloadAmount = 0;
            bool limitInstances = false;
            int limitAmount = 5;
            bool limitFIFO = true;

            switch (_category)
            {
                case ePoolMgrCategory.Fish:
                    prefabPath = "Prefabs\\0_Pool\\Fish\\";

                    tb_FishEx fishEx = TableData.Instance.GetFish(_index);
                    prefabName = fishEx.Code;

                    limitAmount = 100;

                    // 주의 : preloadAmount를 0으로 할 경우 해당 Function안에서 첫 Prefab인 것을 알아서 체크해서 Pool에 적재시킵니다.
                    //           tb_Pool에서 Category = Fish인 Data의 PreloadAmount에 값을 넣어 주시면 초기 Scene에서 미리 로딩하여
                    //           Scene 진입 시간을 줄일 수 있습니다.
                    break;

                case ePoolMgrCategory.PartnerParts:
                    prefabPath = "Prefabs\\0_Pool\\Partner\\Parts\\";
                    break;

                case ePoolMgrCategory.PartnerAccessories:
                    prefabPath = "Prefabs\\0_Pool\\Partner\\Accessories\\";
                    break;

                case ePoolMgrCategory.Map:
                    prefabPath = "Prefabs\\0_Pool\\Map\\";
                    break;

                case ePoolMgrCategory.PlayerParts:
                    prefabPath = "Prefabs\\0_Pool\\Player\\Parts\\";
                    break;

                case ePoolMgrCategory.PlayerAccessories:
                    prefabPath = "Prefabs\\0_Pool\\Player\\Accessories\\";
                    break;

                case ePoolMgrCategory.Weapon:
                    prefabPath = "Prefabs\\0_Pool\\Partner\\Weapon\\";
                    break;

                case ePoolMgrCategory.Story:
                    prefabPath = "Prefabs\\0_Pool\\Story\\";
                    break;

                case ePoolMgrCategory.Effect:
                    prefabPath = "Prefabs\\0_Pool\\Effect\\";
                    limitAmount = 10;

                    // 주의 : preloadAmount를 0으로 할 경우 해당 Function안에서 첫 Prefab인 것을 알아서 체크해서 Pool에 적재시킵니다.
                    //           tb_Pool에서 Category = Effect인 Data의 PreloadAmount에 값을 넣어 주시면 초기 Scene에서 미리 로딩하여
                    //           Scene 진입 시간을 줄일 수 있습니다.
                    break;

                case ePoolMgrCategory.Sky:
                    prefabPath = "Prefabs\\0_Pool\\Sky\\";
                    break;

                case ePoolMgrCategory.Object:
                    prefabPath = "Prefabs\\0_Pool\\Object\\";
                    break;

                case ePoolMgrCategory.Ui:
                    // UI prefabs use the Path column of the PoolList row with the same name. A
                    // name with no row makes Find return null, and this line then throws outside
                    // the try below.
                    prefabPath = PoolList.Find(x => x.PrefabName.Equals(_prefabName)).Path;
                    break;
            }

            // Creates the category pool on first use, so the lookup inside Spawn finds it.
            if (!PoolManager.Pools.ContainsKey(_category.ToString()))
            {
                pool = PoolManager.Pools.Create(_category.ToString());
                pool.group.SetParent(this.transform);
            }

            try
            {
                // Any exception from this first spawn is taken to mean the prefab is not pooled
                // yet.
                inst = Spawn(_category, prefabName, _isResetTransform);
            }
            catch (Exception)
            {
                // Loads the prefab and registers it with the category defaults, then retries. If
                // the prefab is not in Resources, nothing is registered and the retry may throw to
                // the caller.
                GameObject prefab = Resources.Load(prefabPath + prefabName) as GameObject;
                if (prefab)
                {
                    PrefabPool prePool = new PrefabPool(prefab.transform);

                    prePool.preloadAmount = preloadAmount;
                    prePool.limitInstances = limitInstances;
                    prePool.limitAmount = limitAmount;
                    prePool.limitFIFO = limitFIFO;

                    pool = PoolManager.Pools[_category.ToString()];
                    pool.CreatePrefabPool(prePool);
                }
                Resources.UnloadUnusedAssets();

                inst = Spawn(_category, prefabName, _isResetTransform);
            }

            return inst;
        }

        #endregion
    }
}
