/*
 * Runs the 4x4 merge-puzzle board. Swipes and undo requests are queued as Mover records, and a
 * coroutine loop started in Start takes one request per frame. RegisterMove applies a move to the
 * Game model at once and credits its rewards, missions and satiety. The animation then plays later
 * from the Mover's before and after scene ids, using temporary pooled tiles. When an animation
 * ends with nothing else queued, Initialize resyncs every tile from the model's last scene and
 * saves it. Revert also goes through Initialize, and Initialize ends with a game-over check.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Simulator;
using WELRIRIO;
using System.Linq;
using HDModel;
using System;

public class scPuzzleMain : scSingleToneForMB<scPuzzleMain>
{
	public GameObject Content;
	public List<Transform> ListParents = new List<Transform>();
	/// <summary>
	/// Tile views addressed by board index (see XY2Index). Batch, GetPuzzle and ChangeNumber all
	/// look tiles up here.
	/// </summary>
	public List<scSinglePuzzleItem> ListPuzzleItems = new List<scSinglePuzzleItem>();
	/// <summary>
	/// Parent of the temporary flying tiles created by movement. BreakCleanupMove deletes any
	/// scSinglePuzzleItem children still left here.
	/// </summary>
	public Transform temporalyParent;
	/// <summary>
	/// Stays null until Initialize first runs. CanRevert and CanRestart check for null, but most
	/// other members use it directly.
	/// </summary>
	public Game CurrentGame = null;

	/// <summary>
	/// One queued request. When IsUndo is true only the undo is performed and every other field is
	/// ignored.
	/// </summary>
	private class Mover
    {
        public bool IsUndo = false;
        public Game game = null;
        /// <summary>
        /// Scene ids, not board indexes; movement resolves them with game.GetScene.
        /// </summary>
        public int before_index = 0;
        public int target_index = 0;
        public Defines.PuzzleMoveDirection dir;
        public List<int> regen_numbers = new List<int>();
        public List<Game.CatMoveResult> catMoveResults = null;
        /// <summary>
        /// Maps a board index to the amount generated there by this move. It is read when the
        /// combining tile lands on that index.
        /// </summary>
        public Dictionary<int, int> CatCoinGained = new Dictionary<int, int>();
        /// <summary>
        /// The scene created by the move. Its NewGeneratedNode entries are revealed after the
        /// animation finishes.
        /// </summary>
        public Scene LastScene = null;
    }

    [SerializeField] GameObject GameOverScreen;
    bool isWorking = false;
    /// <summary>
    /// First-in, first-out queue drained by mainloop, one entry per frame. StartANewGame clears it.
    /// </summary>
    List<Mover> registeredMovers = new List<Mover>();

    /// <summary>
    /// Returns the currency the last scene credited, which an undo would take back. Returns 0 when
    /// there is no game or no scene.
    /// </summary>
    public int RevertCatcoinReturnAmount()
    {
        if (CurrentGame == null || CurrentGame.LastScene == null)
            return 0;
        return CurrentGame.LastScene.Catcoin_Gained;
    }
    /// <summary>
    /// Checks run in this order: balance, then remaining history, then the consecutive-undo limit.
    /// </summary>
    public Defines.UndoState CanRevert()
    {
        if (CurrentGame == null)
            return Defines.UndoState.CurrentGameNotExist;
        
        long TotalCatcoin_I_have = StatusHolder<SaveData>.Instance.GetMoney(Defines.ResourceType.CatCoin);
        int NeededCatcoin = RevertCatcoinReturnAmount();
        // The balance must cover the amount gained plus the undo price. For example, with a price
        // of 5 and 3 gained, a balance of 6 is below 8 but at least 5, so the result is
        // NotEnoughReturnPrice.
        if (TotalCatcoin_I_have < (NeededCatcoin + RefTable.StubValues.UndoPrice))
        {
            if (NeededCatcoin == 0)
                return Defines.UndoState.NotEnoughUndoPrice;
            if (TotalCatcoin_I_have >= RefTable.StubValues.UndoPrice) // at least i have 5 enough to revert 5 into 0, but not enough for undo
                return Defines.UndoState.NotEnoughReturnPrice;
            return Defines.UndoState.NotEnoughUndoPrice;
        }

        // A count of 1 means only the starting scene remains, so there is nothing to step back to.
        if (CurrentGame.SceneCount <= 1) // initial state left
            return Defines.UndoState.NoStackLeft;
        // RegisterMove resets CurrentUndoCount to 0, so this limit counts undos in a row since the
        // last real move.
        if (StatusHolder<SaveData>.Instance.CurrentUndoCount >= RefTable.StubValues.MaxUndoCount)
            return Defines.UndoState.UndoLimitExceed;
        return Defines.UndoState.OK;
    }
    /// <summary>
    /// Queues the undo behind any pending moves. CanRevert is not consulted here.
    /// </summary>
    public void RegisterRevert()
    {
        Mover mv = new Mover();
        mv.IsUndo = true;
        registeredMovers.Add(mv);
    }
    /// <summary>
    /// Runs from mainloop when an undo entry is dequeued.
    /// </summary>
    private void Revert()
    {
        StatusHolder<SaveData>.Instance.UndoCount++;
        // The satiety is read from LastScene before CurrentGame.Revert runs, because afterwards
        // LastScene is the earlier scene.
        scEventRecverSingleton<scFieldTargetCat>.Instance.AddSatisfy(-CurrentGame.LastScene.Gained_Satiety, false);
        CurrentGame.Revert(true);
        // Passing false goes straight on as Batch's CreateTween, so tiles are redrawn without
        // create tweens.
        Initialize(CurrentGame, false);
        GameOverCheck();

        StatusHolder<SaveData>.Instance.CurrentUndoCount++;
    }

    public Defines.RestartState CanRestart()
    {
        if (CurrentGame == null)
            return Defines.RestartState.CurrentGameNotExist;
        return Defines.RestartState.OK;
    }
    /// <summary>
    /// The score is read and submitted from the old game before StartANewGame replaces CurrentGame.
    /// </summary>
    public void Restart()
    {
        scDelayedInvoker.Instance.Register<CoroutineClass>(1.5f, scSingleToneForMB<scBannerDisplayer>.Instance.ShowAdmobBanner);

        int my_score = (int)(CurrentGame.TotalScore);
        
        SingleTone<GameSystem>.Instance.SendScore(my_score, Defines.RankingType.Cat2048Score).VPlay();
        
        StartANewGame();
    }

    /// <summary>
    /// Row-major layout: index = y * 4 + x. For example, (2, 3) gives 14, and any coordinate
    /// outside 0..3 gives -1.
    /// </summary>
    public int XY2Index(int x, int y)
	{
		if( x < 0 || x > 3 || y < 0 || y > 3 )
			return -1;
		if( y == 0 )
			return x;
		else if( y == 1 )
			return x + 4;
		else if( y == 2 )
			return x + 8;
		else if( y == 3 )
			return x + 12;
		return -1;
	}
    /// <summary>
    /// Stores the game, saves it, pushes its last scene onto the tiles and checks for game over.
    /// The flag is handed to Batch unchanged as CreateTween.
    /// </summary>
    public void Initialize(Game g, bool blockCreateAnimation = false)
    {
        CurrentGame = g;
        StatusHolder<SaveData>.Instance.SaveGameState(g);
        Scene s = CurrentGame.LastScene;
        Batch(s, blockCreateAnimation);
        GameOverCheck();
    }
    /// <summary>
    /// Only tiles whose indexes appear in s.MyNodes are written.
    /// </summary>
    public void Batch(Scene s, bool CreateTween = true)
    {
        List<scSinglePuzzleItem> createds = new List<scSinglePuzzleItem>();

        foreach (Node nd in s.MyNodes)
        {
            var pz = ListPuzzleItems.GetValue(nd.index);

            // A tile that was empty before this batch counts as newly appearing and is collected
            // for the create tween.
            if (pz.Number == 0) // won't gainable
                createds.Add(pz);

            pz.Number = nd.number;
        }
        if (CreateTween)
        {
            createds.VRunEach((scSinglePuzzleItem v) => v.PlayCreateTween());
        }
    }
    public void ChangeNumber(int index, int number)
    {
        // The tile may be null; the overload below ignores a null tile.
        scSinglePuzzleItem pz = ListPuzzleItems.GetValue(index);
        ChangeNumber(pz, number);
    }
    public void ChangeNumber(scSinglePuzzleItem puzzle, int number)
    {
        if (puzzle != null)
        {
            puzzle.Number = number;
        }
    }

    public scSinglePuzzleItem GetPuzzle(int index)
    {
        return ListPuzzleItems.GetValue(index);
    }
    public int GetRandomIndex()
    {
        // The range is inclusive, so 16 tiles give an index from 0 to 15.
        return Util.GetRandomNumberIntInclusive(0, ListPuzzleItems.Count - 1);
	}
    public void StartANewGame()
    {
        // The queue is cleared first so that requests left from the old game are not played
        // against the new one.
        registeredMovers.Clear();
        GameOverScreen.SetActiveSmart(false);

        // The new game is seeded with two starting values picked by Util.RandomGet(2, 4).
        Game g = new Game(new int[] { Util.RandomGet(2, 4), Util.RandomGet(2, 4) });

        StatusHolder<SaveData>.Instance.PlayData = g.ToString();
        
        Initialize(g);

        StatusHolder<SaveData>.Instance.PlayTimeCount++;
        // Logs on every Nth new game. For example, with N = 10 it logs at games 10, 20 and 30.
        if(StatusHolder<SaveData>.Instance.PlayTimeCount % RefTable.StubValues.SlackSendTimeFor2048Play == 0)
        {
            scSlackLogger.Instance.Send("NewGame " + StatusHolder<SaveData>.Instance.PlayTimeCount + " Times");
        }
    }

    void Start()
    {
        // The loop runs for the lifetime of this object and is set to pause while the object is
        // inactive.
        mainloop().VPlayDangled(this, CoroutineClass.WhenDangledNotAcitve.Pause);
    }
    public void GameOverCheck()
    {
        bool CanMove = false;
        // Each direction value from 0 up to CountOf is tried. The game is over only if none of
        // them can move.
        for(int iter = 0; iter < (int)Defines.PuzzleMoveDirection.CountOf; iter++)
        {
            if(CurrentGame.IsMovable((Defines.PuzzleMoveDirection)iter))
            {
                CanMove = true;
                break;
            }
        }
        if (!CanMove)
        { // goto game over
            GameOverNow();
        } 
        else
        {
            GameOverScreen.SetActiveSmart(false);
        }
    }
    /// <summary>
    /// Plays the sound and shows the screen, schedules the banner for 1.5 seconds later, and
    /// submits the current score.
    /// </summary>
    public void GameOverNow()
    {
        scSoundPlayer.Instance.PlayNear(eSOUND.Block_Laugh);
        GameOverScreen.SetActiveSmart(true);

        scDelayedInvoker.Instance.Register<CoroutineClass>(1.5f, scSingleToneForMB<scBannerDisplayer>.Instance.ShowAdmobBanner);
        
        int my_score = ((int)CurrentGame.TotalScore);
        SingleTone<GameSystem>.Instance.SendScore(my_score, Defines.RankingType.Cat2048Score).VPlay();
    }
    /// <summary>
    /// The model is advanced immediately, so game state runs ahead of the animation. The Mover
    /// keeps what movement needs to replay the change visually.
    /// </summary>
    public void RegisterMove(Defines.PuzzleMoveDirection dir)
    {
        // A direction that cannot move returns here, so nothing is queued and no rewards or
        // missions are counted.
        if (CurrentGame.IsMovable(dir) == false)
            return;
        // Any real move resets the consecutive-undo counter that CanRevert checks.
        StatusHolder<SaveData>.Instance.CurrentUndoCount = 0;

        int before_index = CurrentGame.LastScene.id;
        // The previous scene's id and Next list are captured before the call below creates the new
        // last scene.
        List<int> before_Next = CurrentGame.LastScene.Next;

        Game.MoveResult rs = CurrentGame.TryMoveAndGetNextRegen_Register(dir, StatusHolder<SaveData>.Instance.TotalCats, scSingleToneForMB<scCatCollectionBuff>.Instance.TotalBuffPercentage, null);
        Scene created = rs.CreatedScene;

        int catcoin_gained_here = created.Catcoin_Gained;
        // The amount credited here is what CanRevert later requires to be returned on undo.
        StatusHolder<SaveData>.Instance.AddMoney(Defines.ResourceType.Fish, catcoin_gained_here);
        
        Mover mvr = new Mover();
        mvr.dir = dir;
        mvr.before_index = before_index;
        mvr.target_index = created.id;
        mvr.game = CurrentGame;
        mvr.regen_numbers.CopyListFrom(before_Next);
        mvr.catMoveResults = rs.catMoveResults;
        // Dictionary.Add throws on a duplicate key, so each board index may appear only once in
        // CatCoinGenerated.
        rs.CatCoinGenerated.VRunEach((kv) => 
            {
                mvr.CatCoinGained.Add(kv.Key, kv.Value);
            });
        mvr.LastScene = created;

        registeredMovers.Add(mvr);
        

        if(rs.CombinedNodes.Count > 0)
        {
            // ArgMax picks the merged node with the largest number. For example, merges producing
            // 16 and 64 record 64 if that beats the stored maximum.
            int max_combined_number = rs.CombinedNodes.ArgMax(v => v.number).number;
            if(StatusHolder<SaveData>.Instance.ReachedMaxBlockNumber < max_combined_number)
            {
                StatusHolder<SaveData>.Instance.ReachedMaxBlockNumber = max_combined_number;
            }
        }

        // Only the four directions count toward a mission; any other value falls through without
        // one.
        switch(dir)
        {
            case Defines.PuzzleMoveDirection.Left:
                {
                    scEventRecverSingleton<scMission>.Instance.AddMission(Defines.MissionType.MoveLeft, 1);
                }
                break;
            case Defines.PuzzleMoveDirection.Right:
                {
                    scEventRecverSingleton<scMission>.Instance.AddMission(Defines.MissionType.MoveRight, 1);
                }
                break;
            case Defines.PuzzleMoveDirection.Up:
                {
                    scEventRecverSingleton<scMission>.Instance.AddMission(Defines.MissionType.MoveUp, 1);
                }
                break;
            case Defines.PuzzleMoveDirection.Down:
                {
                    scEventRecverSingleton<scMission>.Instance.AddMission(Defines.MissionType.MoveDown, 1);
                }
                break;
        }
        scEventRecverSingleton<scMission>.Instance.AddMission(Defines.MissionType.ScoreGain, (int)created.Gained_Score);
        scEventRecverSingleton<scMission>.Instance.AddMission(Defines.MissionType.Combination, rs.CombinedNodes.Count);
        // Merges are counted per resulting value. For example, two merges into 8 and one into 32
        // add 2 to Make8, 1 to Make32 and 3 to Combination.
        scEventRecverSingleton<scMission>.Instance.AddMission(Defines.MissionType.Make8, rs.CombinedNodes.FindAll(v => v.number == 8).Count);
        scEventRecverSingleton<scMission>.Instance.AddMission(Defines.MissionType.Make16, rs.CombinedNodes.FindAll(v => v.number == 16).Count);
        scEventRecverSingleton<scMission>.Instance.AddMission(Defines.MissionType.Make32, rs.CombinedNodes.FindAll(v => v.number == 32).Count);
        scEventRecverSingleton<scMission>.Instance.AddMission(Defines.MissionType.Make64, rs.CombinedNodes.FindAll(v => v.number == 64).Count);
        scEventRecverSingleton<scMission>.Instance.AddMission(Defines.MissionType.Make128, rs.CombinedNodes.FindAll(v => v.number == 128).Count);
        scEventRecverSingleton<scMission>.Instance.AddMission(Defines.MissionType.Make256, rs.CombinedNodes.FindAll(v => v.number == 256).Count);
        scEventRecverSingleton<scMission>.Instance.AddMission(Defines.MissionType.Make512, rs.CombinedNodes.FindAll(v => v.number == 512).Count);
        scEventRecverSingleton<scMission>.Instance.AddMission(Defines.MissionType.Make1024, rs.CombinedNodes.FindAll(v => v.number == 1024).Count);
        scEventRecverSingleton<scMission>.Instance.AddMission(Defines.MissionType.Make2048, rs.CombinedNodes.FindAll(v => v.number == 2048).Count);
        

        StatusHolder<SaveData>.Instance.MoveCount++;
        scSingleToneForMB<scSingleHighscoreBoard>.Instance.RefreshHiscore(); // intensive

        // The same satiety amount is subtracted again in Revert.
        scEventRecverSingleton<scFieldTargetCat>.Instance.AddSatisfy(created.Gained_Satiety, false);
    }
    /// <summary>
    /// Animates from the before scene to the after scene. Each sliding tile is replaced by a pooled
    /// copy that flies to its destination while the source tile is blanked. The destination
    /// receives its final value only when the flight lands. The coroutine ends once every flight
    /// has finished.
    /// </summary>
    IEnumerator movement(Mover m)
    {
        Scene befs = m.game.GetScene(m.before_index).Clone();
        Scene afts = m.game.GetScene(m.target_index).Clone();

        var dir = m.dir;

        List<scMover.Mover> movings = new List<scMover.Mover>();

        int combine_generated_count = 0;
        float combine_delay = 0.05f;

        float movtime = RefTable.StubValues.PuzzleBlockMoveTime;
        float effecttime = movtime * 0.5f;

        // Walks the four lines along the move direction, and for each node re-evaluates its move
        // against befs.ClearGained() to find its source, destination and combine result.
        for (int i = 0; i < 4; i++)
        {
            var line = befs.GetLine(dir, i);
            foreach (var v in line)
            {
                var unemptied = befs.ClearGained();
                var res = unemptied.TryToMove(v.index, dir);

                if(res.Succeeded)
                {
                    var before_ui = GetPuzzle(res.before_index);
                    var after_ui = GetPuzzle(res.after_index);

                    // create temp one
                    var tmped = scObjectPool.Instance.CreatedPooled<scSinglePuzzleItem>(temporalyParent, scPrefabs.Instance.PrefabPuzzleNode);
                    tmped.Number = before_ui.Number;
                    Util.Put2DOnly(tmped, before_ui, Space.World);
                    // The source is blanked at once, so the board shows only the flying copy until
                    // the destination is updated on landing.
                    before_ui.Number = 0;

                    int dist = SingleTone<GameSystem>.Instance.DistanceBlock(res.before_index, res.after_index);

                    tmped.SetTo(-5);

                    float timing = movtime;
                    // With this option each flight's time scales with distance, giving every tile
                    // the same speed. For example, a move time of 0.1 and a distance of 3 give a
                    // 0.3-second flight, with effects at 0.15 seconds.
                    if (RefTable.StubValues.PuzzleBlockSameMoveSpd)
                    {
                        timing = movtime * dist;
                        effecttime = movtime * 0.5f * dist;
                    }

                    var m1 = scMover.Instance.MoveToTarget(tmped.gameObject, after_ui.gameObject, timing, AxisImportantMove.Always2D, true);

                    // Assigned only inside the delayed effect callback, so it can still be null
                    // when the flight finishes.
                    scScoreGainText scoreText = null;
                    List<scSkillHomingLaser> lasers = new List<scSkillHomingLaser>();
                    if(res.Combine_Succeeded)
                    {
                        // Combine effects fire halfway through the flight rather than on landing.
                        scDelayedInvoker.Instance.Register(effecttime, () =>
                        {
                            scSoundPlayer.Instance.PlayNear(Util.RandomGet(eSOUND.Lilith_ChantStrike1, eSOUND.Lilith_ChantStrike2, eSOUND.Lilith_ChantStrike3,
                                                                            eSOUND.Lilith_ChantStrike4, eSOUND.Lilith_ChantStrike5, eSOUND.Lilith_ChantStrike6));

                            if(RefTable.StubValues.StarEffectBasic || StatusHolder<SaveData>.Instance.CheatFullEffect)
                            {
                                Util.Put2DOnly(scPrefabs.CreateChild<UISpriteAnimation>(scSingleToneForMB<scEffectPanelFront>.Instance, scPrefabs.Instance.Effects.BlockCombined),
                                    after_ui, Space.World);
                            }
                            if(RefTable.StubValues.StarEffectWhenPuzzle || StatusHolder<SaveData>.Instance.CheatFullEffect)
                            {
                                Util.Put2DOnly(scPrefabs.CreateChild<scHaveLifetime>(scSingleToneForMB<scEffectPanelFront>.Instance, scPrefabs.Instance.Effects.BlockCombined_StarParticles),
                                    after_ui, Space.World);
                            }
                            if(RefTable.StubValues.BlockCombineLargerAnimation)
                            {
                                after_ui.CombineTween();
                            }
                            if(RefTable.StubValues.LaserEffectWhenPuzzle || RefTable.StubValues.ScoreText || StatusHolder<SaveData>.Instance.CheatFullEffect)
                            {
                                scoreText = scPrefabs.CreateChild<scScoreGainText>(scSingleToneForMB<scEffectPanelFront>.Instance, scPrefabs.Instance.PrefabScoreGainText);
                                scoreText.AddScore(res.GainedScore_Pure);
                                Util.Put2DOnly(scoreText, after_ui, Space.World);
                                scoreText.SetColor(res.after_index_value);
                            }
                        });
                    }
                    m1.SetFinishFunction(() =>
                    {
                        // The destination takes its value from the model's result only on landing.
                        after_ui.Number = res.after_index_value;

                        scObjectPool.Instance.DestroyPooled(tmped);

                        if(res.Combine_Succeeded)
                        {
                            var finder = m.catMoveResults.FindAll(cmv => cmv.AfterIndex == res.after_index);

                            if(RefTable.StubValues.BlockCombineCameraShake)
                            {
                                scCameraShaker.Instance.Shake(new Vector2(UnityEngine.Random.value - 0.5f, UnityEngine.Random.value - 0.5f), 0.005f, 0.025f, 0.025f);
                            }
                            
                            if(RefTable.StubValues.LaserEffectWhenPuzzle || RefTable.StubValues.ScoreText || StatusHolder<SaveData>.Instance.CheatFullEffect)
                            {
                                // Waits until the delayed effect callback has created scoreText
                                // before animating it, because landing can happen before that
                                // callback runs.
                                scDelayedInvoker.Instance.Register(() => scoreText != null, () =>
                                {
                                    scoreText.Animation(finder, res).VPlay();
                                });
                            }

                            int catcoin_gain = m.CatCoinGained.GetValue(res.after_index);
                            // Only positive amounts spawn the resource particle and gain label.
                            if (catcoin_gain > 0)
                            {
                                var rs_type = Defines.ResourceType.Fish;
                                SingleTone<GameSystem>.Instance.EffectResourceParticle(rs_type, catcoin_gain, after_ui.gameObject);
                                Util.Put2DOnly(scPrefabs.CreateChild<scBattleEffectResourceGain>(scSingleToneForMB<scEffectPanelFront>.Instance, scPrefabs.Instance.PrefabBattleResourceGain),
                                    after_ui.gameObject, Space.World).
                                    Initialize(rs_type, catcoin_gain, 0);
                            }
                        }
                                
                    });

                    movings.Add(m1);
                    if(res.Combine_Succeeded)
                    {
                        combine_generated_count++;
                    }
                }
            }
        }
        // The coroutine finishes only after every flight has finished. That finish is what
        // triggers mainloop's follow-up work.
        foreach (var v in movings)
        {
            while (v.NotYet)
            {
                yield return null;
            }
        }
    }
    /// <summary>
    /// Takes at most one request per frame. A new request stops any running animation and deletes
    /// its leftover tiles and score texts before being handled. An undo is applied immediately,
    /// while a move starts its animation and finishes later.
    /// </summary>
    IEnumerator mainloop()
    {
        CoroutineClass moving_coroutine = null;

        while (true)
        {
            if (registeredMovers.Count > 0)
            {
                isWorking = true;
                scSingleToneForMB<scEffectPanelFront>.Instance.transform.ToList().
                    VFilter(v => v.GetComponent<scScoreGainText>() != null).
                    VRunEach(v => v.DestroyGameObject());

                var mover = registeredMovers[0];
                registeredMovers.RemoveAt(0);

                // Stopping the previous animation lets a new request cut it short, so fast swipes
                // do not wait for each other.
                moving_coroutine.StopIfNotNull();
                BreakCleanupMove();
                
                if (mover.IsUndo)
                {
                    Revert();
                }
                else
                {
                    moving_coroutine = movement(mover).VPlay().SetFinishFunction(
                        () =>
                        {
                            // Newly spawned numbers are shown only after the slide animation, with
                            // their create tween.
                            foreach (int v in mover.LastScene.NewGeneratedNode)
                            {
                                scSinglePuzzleItem pz = GetPuzzle(v);
                                pz.Number = mover.LastScene.GetNode(v).number;
                                pz.PlayCreateTween();
                            }

                            // 1. finally update the current scene state
                            // 2. infect back the state the Calculated state by machine
                            if (registeredMovers.Count == 0 && CurrentGame != null)
                            {
                                Initialize(CurrentGame, false);
                            }
                        }); // move all over an endpoint event
                }
                isWorking = false;
            }
            yield return null;
        }
    }
    /// <summary>
    /// Deletes temporary flying tiles that a stopped movement left behind.
    /// </summary>
    void BreakCleanupMove()
    {
        temporalyParent.ToList().
            VFilter(v => v.GetComponent<scSinglePuzzleItem>() != null).
            VRunEach(v => v.DestroyGameObject());
    }
}
