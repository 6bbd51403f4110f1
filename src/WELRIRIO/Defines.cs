/*
 * Holds game-wide settings: compile-time constants for sizes, timings, font resource paths,
 * reference scale and volumes, plus static fields that can change at runtime such as flags and
 * server addresses. It also holds random animation-name pickers and the enums shared by ads,
 * missions, puzzle moves, rankings, resources, store and undo code.
 */
using UnityEngine;

namespace WELRIRIO
{
    public static class Defines
    {
        /// <summary>
        /// Static fields here, unlike the consts, can be changed while running; const values are
        /// compiled into every place that uses them.
        /// </summary>
        public static bool International;
        public static bool IsLorrodorNetUpdate;
        public const bool ShowVersion = false;
        public const bool MagicStoneCheatBtn = false;
        public const bool OverrideSurpressMaxSpeedInBattle = false;
        public static bool BattleDebug;
        public const int AppVersion = 30;
        public const string AppName = "cathome2048";
        public const float SpineSizeUpgrade = 40f;
        public const float SpineSizeTown = 100f;
        public const float SpineSizeStoreMainIcon = 100f;
        public const float SpineSizeBattle = 75f;
        public const float SpineSizeTouch = 100f;
        public const float SpineSizeAlmanac = 70f;
        public const float ItemSortingTimeNormal = 0.2f;
        public const string MainFont = "Fonts/TTF/BMDOHYEON_ttf";
        public const string NotoSansFont = "Fonts/TTF/NotoSansCJK";
        public const float HeroManagementAnimationTime = 0.2f;
        public const int OriginalScaleForStretchY = 1280;
        public const int OriginalScaleForStretchX = 720;
        public const string URLDownload = "https://play.google.com/store/apps/details?id=com.example.cathome";
        public const string os = "and";
        public const float VolumeSFXNear = 1f;
        public const float VolumeSFXFar = 0.6f;
        public const float VolumeBGM = 0.35f;

        /// <summary>
        /// Re-read from SystemInfo.deviceUniqueIdentifier on each access; nothing is cached here.
        /// </summary>
        public static string EditorAccessID
        {
            get { return SystemInfo.deviceUniqueIdentifier; }
        }

        public static string RefreshQuery = string.Empty;
        public static string URL_IAPServer = "https://iap.example/prod/";
        public static string URLServer = "https://api.example/prod/";

        public static class SpineAnimationName
        {
            public const string Dead = "dead";
            public const string Damage = "damage";

            /// <summary>
            /// Not stored: each read builds a new array and calls Util.RandomGet again, so read
            /// once into a local if the same name is needed twice.
            /// </summary>
            public static string Attack
            {
                get { return Util.RandomGet<string>(new string[] { "attack1", "attack2", "attack3" }); }
            }

            /// <summary>
            /// Walking passes a one-element array, so RandomGet has only "walking" to choose from.
            /// </summary>
            public static string Walking
            {
                get { return Util.RandomGet<string>(new string[] { "walking" }); }
            }

            public static string Waiting
            {
                get { return Util.RandomGet<string>(new string[] { "waiting1", "waiting2", "waiting3" }); }
            }
        }

        /// <summary>
        /// Enums here end in a CountOf or Max member whose value equals the number of members
        /// before it; AdsResultType.Max is 9, so arrays sized by it can index every real result.
        /// </summary>
        public enum AdsResultType
        {
            None,
            Success,
            Failed,
            Loading,
            LoadAfterPlay,
            Ready,
            LoadingFailed,
            Play,
            Playing,
            Max,
        }

        public enum AdsType
        {
            None,
            Admob,
            UnityAds,
            Max,
        }

        public enum CharacterDirection
        {
            ToLeft,
            ToRight,
            CountOf,
        }

        /// <summary>
        /// Make8 through Make2048 fill values 0 to 8, the move goals take 11 to 14, and CountOf is
        /// 15.
        /// </summary>
        public enum MissionType
        {
            Make8,
            Make16,
            Make32,
            Make64,
            Make128,
            Make256,
            Make512,
            Make1024,
            Make2048,
            ScoreGain,
            Combination,
            MoveLeft,
            MoveRight,
            MoveUp,
            MoveDown,
            CountOf,
        }

        public enum PuzzleMoveDirection
        {
            Left,
            Right,
            Up,
            Down,
            CountOf,
        }

        public enum RankingType
        {
            Cat2048Score,
            CatCollectionRanking,
            CountOf,
        }

        /// <summary>
        /// Numbers differ between enums with the same member names: ResourceType.CatCoin is 0 but
        /// StoreGoodsType.CatCoin and StorePriceType.CatCoin are 1, so convert by name, not by
        /// casting.
        /// </summary>
        public enum ResourceType
        {
            CatCoin,
            Fish,
            CountOf,
        }

        public enum RestartState
        {
            OK,
            CurrentGameNotExist,
            CountOf,
        }

        public enum StoreGoodsType
        {
            None,
            CatCoin,
            Fish,
            CatGacha,
            ACat,
            CountOf,
        }

        public enum StorePriceType
        {
            Free,
            CatCoin,
            Fish,
            ViewAdvertisement,
            Cash,
            CountOf,
        }

        /// <summary>
        /// OK is 0, the default for an unassigned UndoState, and CountOf is 6.
        /// </summary>
        public enum UndoState
        {
            OK,
            NotEnoughUndoPrice,
            NotEnoughReturnPrice,
            NoStackLeft,
            UndoLimitExceed,
            CurrentGameNotExist,
            CountOf,
        }
    }
}
