/*
 * Sound effect ids take implicit values from 0 in declaration order, so inserting one shifts every
 * later value.
 */
namespace HDModel
{
	/// Sound effect ids.
	public enum eSOUND
	{
		Block_Laugh,
		BossLilith_Slow,
		Boss_Hit,
		Item_CoinGet,
		Item_CoinRegened,
		Item_HeartCreated,
		Item_HeartGet,
		Item_PowerRegened,
		Lilith_ChantStrike1,
		Lilith_ChantStrike2,
		Lilith_ChantStrike3,
		Lilith_ChantStrike4,
		Lilith_ChantStrike5,
		Lilith_ChantStrike6,
		Lilith_HomingLaser,
		PerfectClearSFX,
		UI_BuySuccess,
		UI_GachaSuccess,
		UI_buttonClick,
	}
}
