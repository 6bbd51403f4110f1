/*
 * Runs the startup sequence from the connect scene to a ready MainScene as one coroutine, started
 * when this component starts. It rebuilds the DataManager and Director as persistent objects and
 * waits for data and save data to load. It then applies locale and sound settings, signs in to the
 * IAP and game servers, starts login and ranking requests, and recreates the AdsManager. Finally
 * it loads MainScene and waits until the game manager is initialized.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using static WELRIRIO.Defines;
using HDModel;
using Model;
using Request;
using static Request.ToGameServer;
using WELRIRIO;

namespace WELRIRIO {
    public class scConnect_main : MonoBehaviour {
        private void Start() {
            // The loading display keeps the logo and background off for this coroutine. The
            // background is switched back on just before the scene change.
            var net_loading = scNetworkLoading.Instance.LoadingForWhile(main().VPlay());
            net_loading.LoadingLogo = false;
            net_loading.Background = false;
        }

        private IEnumerator main() {
            Debug.Log(1);
            yield return null;
            NonMonoSingleton<TextManager>.Instance.LoadScript();
            StatusHolder<SaveData>.RemoveInstance();
            Debug.Log(2);

            yield return null;
            if (DataManagerBase.Instance != null) {
                // Destroy takes effect at the end of the frame, so the yield lets the old object
                // go before a new one with the same role is added.
                Destroy(DataManagerBase.Instance.gameObject);
                yield return null;
            }
            {
                GameObject dmObject = new GameObject();
                dmObject.name = "DataManager";
                DontDestroyOnLoad(dmObject);
                dmObject.AddComponent<DataManager>();
            }

            Debug.Log(3);
            yield return null;
            if(MonoSingleton<DirectorBase>.HasInstance) {
                Destroy(MonoSingleton<DirectorBase>.Instance.gameObject);
                yield return null;
            }
            {
                GameObject directorObj = new GameObject();
                directorObj.name = "Director";
                DontDestroyOnLoad(directorObj);
                directorObj.AddComponent<Director>();
            }
            Debug.Log(4);

            yield return null;
            while(DataManagerBase.Instance.IsLoadCompleted == false)
                yield return null;

            while(DataManagerBase.Instance.SaveDataLoaded == false)
                yield return null;

            yield return null;
            yield return null;
            Debug.Log(5);

            yield return null;
            RefTable.InitCacheValues();

            yield return null;
            // If the player never picked a locale, the device language is stored as an int. That
            // int is then cast back to SystemLanguage for ChangeLanguage.
            if(StatusHolder<SaveData>.Instance.LocaleOverrided == false) // 오버라이드 되지 않았다면 한번 체크해.
                StatusHolder<SaveData>.Instance.CurrentLocale = (int)Application.systemLanguage;
            SingleTone<LocaleTable>.Instance.ChangeLanguage((SystemLanguage)StatusHolder<SaveData>.Instance.CurrentLocale, false);

            CoroutineClass sign = null;
            // A client with no UUID must finish both sign requests before continuing. A returning
            // client only starts them, and its game-server sign is awaited just before MainScene
            // loads.
            if (ExtensionMethods.IsNullOrEmptyStr(StatusHolder<SaveData>.Instance.ClientUUID)) {
                yield return new Request.ToIAPServer.Sign().Waiter;
                yield return new Request.ToGameServer.Sign().Waiter;
            } else {
                new Request.ToIAPServer.Sign();
                sign = new Request.ToGameServer.Sign().Waiter;
            }

            List<CoroutineClass> waiter = new List<CoroutineClass>();
            yield return null;
            // If a dialog is open at this point, startup stops here and this coroutine never loads
            // MainScene.
            if(scDialog.isDialogAlive)
                yield break;

            yield return null;
            yield return null;

            waiter.Add(SingleTone<LoginGooglePlay>.Instance.Login().VPlay());
            // A RunCount below 1 marks a first run. RunCount is then increased and saved
            // immediately, so later runs skip the refresh.
            if(StatusHolder<SaveData>.Instance.RunCount < 1)
                StatusHolder<SaveData>.Instance.RefreshTargetedCat();

            HDSound.Instance.SetUseBGM(!LoginCache.BGM_Mute);
            HDSound.Instance.SetUseSound(!LoginCache.SFX_Mute);
            StatusHolder<SaveData>.Instance.RunCount++;
            StatusHolder<SaveData>.Instance.SaveAllDataNow();

            if(StatusHolder<SaveData>.Instance.LocaleOverrided == false)            // 오버라이드 되지 않았다면 한번 체크해.
                StatusHolder<SaveData>.Instance.CurrentLocale = (int)Application.systemLanguage;

            waiter.Add(new TopRankers().Waiter);
            {
                // Each element of MyLastSentScore is keyed by its index cast to RankingType, so
                // index 0 becomes RankingType value 0. Its GetValue(0) becomes the score sent in
                // the Ranking request.
                var lastScore = StatusHolder<SaveData>.Instance.MyLastSentScore
                .VMapDictionary_Indexed((i, v) => (RankingType)i);

                var lastRankDict = new Dictionary<RankingType, int>();
                foreach(var elem in lastScore)
                    lastRankDict.Add(elem.Key, elem.Value.GetValue(0));

                waiter.Add(new Ranking(lastRankDict, new Dictionary<string, object>()).Waiter);
            }

            GameInitializer.NowLoading = false;
            scSlackLogger.Instance.nop();
            if(AdsManager.Instance != null) {
                AdsManager.Instance.DestroyGameObject();
                yield return null;
            }
            {
                GameObject go = new GameObject();
                go.name = "AdsManager";
                var ads = go.AddComponent<AdsManager>();
                DontDestroyOnLoad(ads.gameObject);
                yield return null;
            }
            AppLovin.InitializeSdk();

            scNetworkLoading.Instance.Background = true;
            scNetworkLoading.Instance.BackgroundSprite.alpha = 1.0f;

            // For a returning client, this is where the game-server sign must finish before the
            // scene changes.
            yield return sign;
            SceneManager.LoadScene("MainScene");
            yield return null;
            Model.HDOfferwall.Init();

            // Only when both flags are on, four star particle effects are spawned. Startup waits
            // five frames and then until every effect object has been destroyed, which makes it
            // compare equal to null.
            if(RefTable.StubValues.StarEffectWhenPuzzle == true && StatusHolder<SaveData>.Instance.CheatFullEffect) {
                List<GameObject> effects = new List<GameObject>();
                for(int i = 0; i < 4; ++i)
                    effects.Add(scPrefabs.CreateChild<scHaveLifetime>(scSingleToneForMB<scEffectPanelFront>.Instance, scPrefabs.Instance.Effects.BlockCombined_StarParticles).gameObject);
                yield return null;
                yield return null;
                yield return null;
                yield return null;
                yield return null;
                foreach(var elem in effects)
                    while(elem != null)
                        yield return null;
            }

            // The scene comes up on a later frame, so the coroutine first waits for the game
            // manager to exist and then for it to report Initialized.
            while(scGameManager.Instance == null) { // 완전히 Awake 될 때까지 대기.
                yield return null;
            }

            while(scGameManager.Instance != null && scGameManager.Instance.Initialized == false)
                yield return null;
        }
    }
}
