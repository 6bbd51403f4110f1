/*
 * Holds one owned cat: a table row id, an instance id, a level and a 2D position, with the id and
 * level kept in HDModel secure value wrappers. Reset is the shared initializer used by both
 * constructors, CloneFrom and DeserializeFrom. It picks a random position inside the cat field
 * positioner's local bounds when the field singletons exist, and otherwise uses the origin. The
 * two move-score methods read the cat's table row through Data_Raw and, after a successful combine
 * in a matching direction, roll a random chance to grant a bonus.
 */
using WELRIRIO;

/// <summary>
/// 모든 객체는 매니저가 관리하는게 좋겠지만, 일단 간단한곳에선 이렇게.
/// 모든 객체는 고유번호를 가져야만 한다.
/// </summary>
public class CatInfo : WELRIRIO.Save_SerializeObject
{
	public int RefID;

	private HDModel.SecValueInt64 _instanceid;
	private HDModel.SecValueInt32 _level;

	public UnityEngine.Vector2 PosInEvo;

	public CatInfo()
	{
		Reset(0);
	}


	/// <summary>
	/// Reset runs first because it sets _instanceid to 0; the argument is written after it, so the
	/// instance id ends up as the argument, or -1 when it is omitted.
	/// </summary>
	public CatInfo(int RefID, long _InstanceID = -1)
	{
		Reset(RefID);
		_instanceid.Value = _InstanceID;
	}

	/// <summary>
	/// Looks the table row up on every access with nothing cached, so a change to RefID takes
	/// effect at once.
	/// </summary>
	public WELRIRIO.RefTable.CatDataRow Data_Raw { get { return WELRIRIO.RefTable.GetCat(RefID); } }


     
	public void CloneFrom(CatInfo ci)
	{
		// Reset also picks a new random position, which the lines below overwrite with the
		// source's coordinates.
		Reset(ci.RefID);

		_instanceid.Value = ci.InstanceID;
		_level.Value = ci.level;
		PosInEvo.x = ci.PosInEvo.x;
		PosInEvo.y = ci.PosInEvo.y;
	}
	public CatInfo Clone()
	{
		// The constructor's RefID and id are written again by CloneFrom, which also copies level
		// and position.
		CatInfo n = new CatInfo(RefID,this.InstanceID);
		n.CloneFrom(this);
		return n;
	}

	//이하는 게임 개체들만의 행동강령 부분.
	public decimal ScoreAddingPercentageWhenMove(Simulator.Scene.MoveResult result)
	{
		var catdata = Data_Raw;

		if (result.Combine_Succeeded) 
		{
			// A row whose EffectDirection is CountOf passes for every move direction; any other
			// value passes only when it equals the move's direction.
			if (catdata.EffectDirection == WELRIRIO.Defines.PuzzleMoveDirection.CountOf || catdata.EffectDirection == result.dir)
			{
				if (WELRIRIO.Util.GetRandomNumberIntInclusive(0, 100) <= catdata.N3.Value)
				{
					return catdata.AddScorePercentage(this.level);
				}
			} ;
		}

		return 0;
	}
        
	public int ScoreAddingAmountWhenMove(Simulator.Scene.MoveResult result)
	{
		var catdata = Data_Raw;

		if (result.Combine_Succeeded)
		{
			if (catdata.EffectDirection == WELRIRIO.Defines.PuzzleMoveDirection.CountOf || catdata.EffectDirection == result.dir)
			{
				if (WELRIRIO.Util.GetRandomNumberIntInclusive(0, 100) <= catdata.N3.Value)
				{
					// The base score comes from a global register keyed by the merged block's
					// value, e.g. "ScoreFor8" when after_index_value is 8.
					int resultscoreset = WELRIRIO.RefTable.GetGlobalRegInt("ScoreFor" + result.after_index_value);
					var throughpercentage = catdata.AddScorePercentage(this.level) / 100.0m;
					// The percentage is divided by 100 first, so a 25 percent bonus on a base of
					// 90 gives 22.5, which the int cast truncates to 22.
					return (int)(throughpercentage * resultscoreset);
				}

			};
		}

		return 0;
	}

	public void Reset(int _RefID)
	{
		RefID = _RefID;

		

		if (WELRIRIO.scSingleToneForMB<scField>.Instance!=null && WELRIRIO.scSingleToneForMB<scField>.Instance.Positioner_Cat != null && WELRIRIO.scSingleToneForMB<scCatFieldPositioner>.Instance != null)
		{
			var x = WELRIRIO.Util.GetRandomNumberFloatInclusive(WELRIRIO.scSingleToneForMB<scCatFieldPositioner>.Instance.LeftLocal, WELRIRIO.scSingleToneForMB<scCatFieldPositioner>.Instance.RightLocal);
			var y = WELRIRIO.Util.GetRandomNumberFloatInclusive(WELRIRIO.scSingleToneForMB<scCatFieldPositioner>.Instance.DownLocal, WELRIRIO.scSingleToneForMB<scCatFieldPositioner>.Instance.UpLocal);

			PosInEvo = new UnityEngine.Vector2(x, y) ;
		}
		else { PosInEvo = new UnityEngine.Vector2(0, 0); }

		// Creates the wrappers that the constructors, CloneFrom and the property setters then
		// write into through Value, so Reset must run before any of those writes.
		_instanceid = HDModel.SecValueInt64.Single(0);
		_level = HDModel.SecValueInt32.Single(1);
	}
	/// <summary>
	/// Save_SerializeObject
	/// </summary>
	public override string Serialize()
	{
		// Writes RefID/InstanceID/level/x/y, e.g. "12/3005/4/-1.5/2"; DeserializeFrom reads the
		// parts back in this order.
		return string.Concat(RefID, "/", _instanceid.Value, "/", level, "/", PosInEvo.x, "/", PosInEvo.y);
	}

	/// <summary>
	/// Save_SerializeObject
	/// </summary>
	public override bool DeserializeFrom(object o, string if_fail_use_this_data = "")
	{
		try
		{
			var splited = WELRIRIO.VExtentionMethods.SmartSplitString(o, '/');
			// Reset sets RefID and rebuilds the wrappers so the setters below have targets; the
			// random position it picks is replaced by the stored one.
			this.Reset(splited[0].ToInt(0));

			
			
			this.InstanceID = splited[1].ToInt64(0);
			this.level = splited[2].ToInt(0);

			this.PosInEvo = new UnityEngine.Vector2(splited[3].ToFloat(0), splited[4].ToFloat(0));

		}
		catch (System.Exception)
		{
			// An exception from splitting, indexing or converting returns false, leaving whatever
			// fields were already set.
			return false;
		}

		return true;
	}

	public long InstanceID { get { return _instanceid.Value; } set { _instanceid.Value = value; } }
	/// <summary>
	/// 개체 레벨.
	/// </summary>
	public int level { get { return _level.Value; } set { _level.Value = value; } }

	public WELRIRIO.Defines.CharacterDirection Direction { get { return Data_Raw.direction; } }

}
