/*
 * Tests the rule managers directly on a new booted device, with no interface: heart supply and
 * growth, luck and dp, costume challenges, story order, present codes and the cloud backup round
 * trip. The constructor boots before each test, so every test starts from an empty save. Where a
 * resource table drives a rule, the expected values come from that table rather than fixed
 * numbers.
 */
using System;
using System.Linq;
using IdxResCS;
using KiiCorp.Cloud.Storage;
using UnityEngine;
using Xunit;

/// <summary>The rules the boot, cloud and pause jobs rest on, on a booted new device.</summary>
public class RulesTests : GameTest
{
	/// <summary>
	/// xUnit builds one instance per test, so this boot runs before each test.
	/// </summary>
	public RulesTests() { Boot(); }

	StaminaMgr Stamina { get { return Mgr<StaminaMgr>(); } }
	StatusMgr Status { get { return Mgr<StatusMgr>(); } }
	CostumeMgr Costume { get { return Mgr<CostumeMgr>(); } }
	TutorialMgr Tutorial { get { return Mgr<TutorialMgr>(); } }

	/// <summary>
	/// Save fills a new SaveData, which shows the split between bought and free luck that luckNum
	/// alone hides.
	/// </summary>
	static StatusMgr.SaveData Luck(StatusMgr status)
	{
		StatusMgr.SaveData dat = new StatusMgr.SaveData();
		status.Save(ref dat);
		return dat;
	}

	[Fact]
	public void HeartsAreSuppliedOverTimeGrowAndAreCollectedIntoDp()
	{
		IdxRes_StaminaSpeed speed = Stamina.idxResStaminaSpeedNow;
		int max = Stamina.staminaNumMax;

		// Catch-up after an absence: one heart per elapsed interval, the rest of the time kept.
		Stamina.Supply(DateTime.UtcNow.AddSeconds(-2.5 * speed.duration));
		// Starting 2.5 intervals back gives three hearts with about half an interval carried over;
		// the 0.4 to 0.6 range leaves room for time passing during the test.
		Stamina.WakeTimer();
		Assert.Equal(3, Stamina.staminaNum);
		Assert.InRange(Stamina.timeFromLastDate, 0.4 * speed.duration, 0.6 * speed.duration);

		// Growth: linear from small to big over growTime.
		StaminaMgr.Heart heart = Stamina.heartDatas[0];
		// The expected value rises linearly from small to big over growTime, and is compared
		// capped at big. For example, small 10, big 30, duration 60 and growTime 300 give 10 + 20
		// × 150 / 300 = 20.
		int expected = (int)(speed.dpValueSmall + (speed.dpValueBig - speed.dpValueSmall) * (2.5 * speed.duration) / speed.growTime);
		// The −1 lower bound allows for integer truncation and time passing between the two
		// readings.
		Assert.InRange(heart.GetDpValueByTime(), Math.Min(expected, speed.dpValueBig) - 1, Math.Min(expected, speed.dpValueBig));

		// The frame timer supplies the next heart after one interval.
		int slot = -1;
		// The loop is bounded at duration × 30 + 30 calls, so a timer that never supplies leaves
		// slot at −1 and the next assertion fails instead of looping forever.
		for (int i = 0; i < (int)(speed.duration * 30) + 30 && slot < 0; i++) slot = Stamina.UpdateTimer();
		// The new heart takes slot 3, after the three caught up, and starts at the small value.
		Assert.Equal(3, slot);
		Assert.Equal(speed.dpValueSmall, Stamina.heartDatas[slot].dpValue);

		// Collecting pays the stored value once.
		int dp = Status.dpNum;
		// Collecting pays the value into dp and empties the slot, so a second collect and an
		// invalid index both pay 0.
		Assert.Equal(speed.dpValueSmall, Stamina.CollectHeart(slot));
		Assert.Equal(dp + speed.dpValueSmall, Status.dpNum);
		Assert.Equal(0, Stamina.CollectHeart(slot));
		Assert.Equal(0, Stamina.CollectHeart(-1));

		// Full: no more supply; the notice time is the youngest growing heart's rest.
		Stamina.FullSupply(false);
		// FullSupply(false) fills every slot, so Supply returns −1 for lack of space. The time
		// until every heart is big is the newest heart's full growTime, within 2 seconds.
		Assert.Equal(max, Stamina.staminaNum);
		Assert.Equal(-1, Stamina.Supply(DateTime.UtcNow));
		Assert.InRange(Stamina.GetSecondsUntilMax(), (long)speed.growTime - 2, (long)speed.growTime);
	}

	[Fact]
	public void AFreshDeviceCatchesUpToFullHearts()
	{
		// With no earlier supply date, waking the timer fills every slot with fully grown hearts
		// and nothing is left to wait for.
		Stamina.WakeTimer();
		Assert.Equal(Stamina.staminaNumMax, Stamina.staminaNum);
		Assert.All(Stamina.heartDatas, h => Assert.Equal(Stamina.idxResStaminaSpeedNow.dpValueBig, h.GetDpValueByTime()));
		Assert.Equal(0, Stamina.GetSecondsUntilMax());
	}

	[Fact]
	public void FullRefillCostsLuckBoughtFirstAndThePostRefillIsOncePerDay()
	{
		// One luck short of the refill cost, the refill fails and the heart count stays at 0.
		int cost = Stamina.idxResStaminaMax[Stamina.staminaMaxLv].supplyCost;
		Status.AddLuck(0, cost - 1);
		Assert.False(Stamina.FullSupplyByLuck());
		Assert.Equal(0, Stamina.staminaNum);

		// One more bought luck makes the cost exact; the refill spends all of it, bought first,
		// and leaves every heart at max.
		Status.AddLuck(1, 0);
		Assert.True(Stamina.FullSupplyByLuck());
		Assert.Equal(Stamina.staminaNumMax, Stamina.staminaNum);
		Assert.All(Stamina.heartDatas, h => Assert.True(h.isMax));
		Assert.Equal(0, Status.luckNum);
		Assert.Equal(0, Luck(Status).luckNumBought);

		// After every heart is collected, the post refill is offered; using it refills the hearts
		// and clears the flag.
		foreach (int i in Enumerable.Range(0, Stamina.staminaNumMax)) Stamina.CollectHeart(i);
		Assert.True(Stamina.isSupplyByTwitter);
		Stamina.FullSupplyByTwitter();
		Assert.Equal(Stamina.staminaNumMax, Stamina.staminaNum);
		Assert.False(Stamina.isSupplyByTwitter);
	}

	[Fact]
	public void LuckIsSpentBoughtBeforeFreeAndNeverBelowZero()
	{
		// Luck is spent bought first and increases go to free. With 5 bought and 3 free, 6 leaves
		// 3 and 3, then 2 leaves 0 and 2, −1 is ignored, and 4 raises free to 4.
		Status.AddLuck(5, 3);
		Status.luckNum = 6;
		Assert.Equal(3, Luck(Status).luckNumBought);
		Assert.Equal(3, Luck(Status).luckNumFree);
		Status.luckNum = 2;
		Assert.Equal(0, Luck(Status).luckNumBought);
		Assert.Equal(2, Luck(Status).luckNumFree);
		Status.luckNum = -1;
		Assert.Equal(2, Status.luckNum);
		Status.luckNum = 4;
		Assert.Equal(4, Luck(Status).luckNumFree);
	}

	[Fact]
	public void DpStaysInBoundsAndTapLevelsCostDpUpToTheirMax()
	{
		// Dp never drops below zero, and a level-up fails while dp is short.
		Status.AddDp(-5);
		Assert.Equal(0, Status.dpNum);
		Assert.False(Status.TapDpPlusLevelUp());

		// The first level costs idxResTapDpPlus[0].lvupCost, which takes dp from that cost back to
		// 0 and dpPlus to 1.
		int cost = Status.idxResTapDpPlus[0].lvupCost;
		Status.AddDp(cost);
		Assert.True(Status.TapDpPlusLevelUp());
		Assert.Equal(0, Status.dpNum);
		Assert.Equal(1, Status.dpPlus);

		// Dp is clamped at DP_NUM_MAX. Eight further level-ups reach DP_PLUS_MAX, after which a
		// level-up fails and costs nothing.
		Status.AddDp(StatusMgr.DP_NUM_MAX);
		Status.AddDp(10);
		Assert.Equal(StatusMgr.DP_NUM_MAX, Status.dpNum);
		for (int i = 0; i < 8; i++) Status.TapDpPlusLevelUp();
		Assert.Equal(StatusMgr.DP_PLUS_MAX, Status.dpPlus);
		int dp = Status.dpNum;
		Assert.False(Status.TapDpPlusLevelUp());
		Assert.Equal(dp, Status.dpNum);
	}

	[Fact]
	public void ChallengesCostTheirPriceAndAFirstClearThenOneHardClearADay()
	{
		// Row 2's first challenge costs price and needs correctNum holes, which equal the sum of
		// the per-difficulty counts; it is not playable until dp covers the price.
		IdxRes_Costume row = Costume.idxResCostumes[2];
		Costume.SetCostumeIdAct(2);
		Assert.Equal(row.price, Costume.priceChallenge);
		Assert.Equal(row.correctNum, Costume.correctNumMax);
		Assert.Equal(row.correctNum, row.correctNumOfDifficulty.Sum());
		Assert.False(Costume.IsPlayableChallenge(2));
		Status.AddDp(row.price);
		Assert.True(Costume.IsPlayableChallenge(2));

		// Each hole before the last leaves the costume unacquired; the last one acquires and wears
		// it and triggers a fever that is not hard.
		for (int i = 0; i < row.correctNum; i++) {
			Assert.False(Costume.costumeDatas[2].isAcquired);
			Costume.OpenPeepHole(i, Vector3.zero);
		}
		Assert.Equal(row.correctNum, Costume.costumeDatas[2].holeNum);
		Assert.True(Costume.costumeDatas[2].isAcquired);
		Assert.Equal(2, Costume.costumeId);
		Assert.True(Stamina.isFeverTrigger);
		Assert.False(Stamina.isFeverModeHard);

		// Acquired: the hard price and hole count, and one hard clear a day.
		Assert.Equal(row.priceHard, Costume.priceChallenge);
		// The hard run is played in costume 2; clearing it sets hard fever and today's success
		// date, after which the challenge is not playable again that day.
		Assert.Equal(row.correctNumHard, Costume.correctNumMax);
		Status.AddDp(row.priceHard);
		Assert.True(Costume.IsPlayableChallenge(2));
		Costume.ChangeCostume(2);
		for (int i = 0; i < row.correctNumHard; i++) Costume.OpenPeepHole(i, Vector3.zero);
		Assert.True(Stamina.isFeverModeHard);
		Assert.Equal(DateTime.Today, Costume.costumeDatas[2].lastSuccessDate);
		Assert.False(Costume.IsPlayableChallenge(2));
	}

	[Fact]
	public void StoriesPlayPrologueThenOwnedCostumesInOrderThenTheEnding()
	{
		// Only the prologue is startable at first; once it is seen, nothing is startable until a
		// costume is owned.
		Assert.Equal(TutorialMgr.eFlags.HomePrologue, Tutorial.GetStartableStoryEvent());
		Tutorial.SetFlag(TutorialMgr.eFlags.HomePrologue);
		Assert.Equal(TutorialMgr.eFlags.Null, Tutorial.GetStartableStoryEvent());

		// Costumes 3 and 1 are acquired in that order, yet costume 1's story comes first and
		// costume 3's follows once Cos01 is seen.
		Costume.AcquireCostume(3);
		Costume.AcquireCostume(1);
		Assert.Equal(TutorialMgr.eFlags.Cos01, Tutorial.GetStartableStoryEvent());
		Tutorial.SetFlag(TutorialMgr.eFlags.Cos01);
		Assert.Equal(TutorialMgr.eFlags.Cos03, Tutorial.GetStartableStoryEvent());
		Tutorial.SetFlag(TutorialMgr.eFlags.Cos03);
		Assert.Equal(TutorialMgr.eFlags.Null, Tutorial.GetStartableStoryEvent());

		// The loop casts each costume number straight to its story flag. Owning and seeing every
		// costume from 1 to COSTUME_NUM_MAX − 1 makes the ending startable.
		for (int i = 1; i < CostumeMgr.COSTUME_NUM_MAX; i++) {
			Costume.AcquireCostume(i);
			Tutorial.SetFlag((TutorialMgr.eFlags)i);
		}
		Assert.Equal(TutorialMgr.eFlags.Ending, Tutorial.GetStartableStoryEvent());
		Tutorial.SetFlag(TutorialMgr.eFlags.Ending);
		Assert.Equal(TutorialMgr.eFlags.Null, Tutorial.GetStartableStoryEvent());
	}

	[Fact]
	public void PresentCodesAreValidWhenEnabledAndGiveLuckOnce()
	{
		// Codes come from the table's first enabled and first disabled rows, so the table needs
		// both kinds.
		File<IdxRes_PresentCode> table = new File<IdxRes_PresentCode>("IdxRes/IdxRes_PresentCode");
		string enabled = table.First(d => d[0].isEnabled)[0].code;
		string disabled = table.First(d => !d[0].isEnabled)[0].code;
		PresentCodeMgr codes = Mgr<PresentCodeMgr>();

		// A disabled code is invalid and has no index; the empty code and an enabled code with one
		// extra character are invalid too, so only exact enabled codes match.
		Assert.False(codes.IsValid(disabled));
		Assert.Equal(-1, codes.GetCodeIdx(disabled));
		Assert.False(codes.IsValid(""));
		Assert.False(codes.IsValid(enabled + "x"));
		Assert.True(codes.IsValid(enabled));

		// Use returns the row's luckNum and adds it; the new device had no luck, so luckNum equals
		// it afterwards.
		int idx = codes.GetCodeIdx(enabled);
		Assert.False(codes.IsUsed(idx));
		int luck = codes.Use(idx);
		Assert.Equal(table[idx][0].luckNum, luck);
		Assert.Equal(luck, Status.luckNum);
		Assert.True(codes.IsUsed(idx));
	}

	[Fact]
	public void TheCloudBackupIsReadBackOnAnotherDevice()
	{
		Status.AddDp(777);
		Status.AddLuck(4, 2);
		Costume.AcquireCostume(5);
		Costume.ChangeCostume(5);
		Tutorial.SetFlag(TutorialMgr.eFlags.Cos05);
		PresentCodeMgr codes = Mgr<PresentCodeMgr>();
		int idx = codes.GetCodeIdx(new File<IdxRes_PresentCode>("IdxRes/IdxRes_PresentCode").First(d => d[0].isEnabled)[0].code);
		int codeLuck = codes.Use(idx);
		Stamina.isEnableStaminaNotice = false;

		// SaveBackupKiiData fills the object and SaveAllFields writes it, with the callback
		// storing any error.
		KiiObject backup = Kii.Bucket("UserData").NewKiiObject("BackupData");
		SaveMgr.SaveBackupKiiData(backup);
		Exception error = null;
		backup.SaveAllFields(true, (o, e) => error = e);
		Assert.Null(error);

		// Another phone on the same cloud.
		Environment.SetEnvironmentVariable("GAME_DEVICE_DIR", device + "2");
		// A new device folder, after which Boot shows 0 dp, so nothing local carried over.
		EngineHost.Restart();
		Boot();
		Assert.Equal(0, Status.dpNum);
		// The backup is fetched by the first object's Uri, refreshed, loaded, and the game
		// relaunched before checking.
		KiiObject restored = KiiObject.CreateByUri(backup.Uri);
		restored.Refresh((o, e) => error = e);
		Assert.Null(error);
		SaveMgr.LoadBackupKiiData(restored);

		Relaunch();
		Assert.Equal(777, Status.dpNum);
		// 6 is the 4 + 2 from AddLuck above, and codeLuck is what the present code gave.
		Assert.Equal(6 + codeLuck, Status.luckNum);
		Assert.True(Costume.costumeDatas[5].isAcquired);
		Assert.Equal(5, Costume.costumeId);
		Assert.True(Tutorial.IsFinished(TutorialMgr.eFlags.Cos05));
		Assert.True(Mgr<PresentCodeMgr>().IsUsed(idx));
		Assert.False(Stamina.isEnableStaminaNotice);
	}
}
