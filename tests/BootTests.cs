/*
 * Checks the save cycle from outside: start the game on a device, change values through the
 * managers, start it again and read them back. It also damages or deletes the save and backup
 * files between runs and checks which one is loaded. The file paths come from SaveMgr's own
 * private name fields, read by reflection, so the tests follow any rename of the files.
 */
using System;
using System.IO;
using System.Text;
using UnityEngine;
using Xunit;

public class BootTests : GameTest
{
	/// <summary>Where SaveMgr keeps a file, by the name it holds for it.</summary>
	string SaveFile(string field)
	{
		// Reads a private static string field of SaveMgr by its name and puts it under the test's
		// device folder; a wrong field name makes GetField give null and the test fail at once.
		return Path.Combine(device, (string)typeof(SaveMgr).GetField(field, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null));
	}
	string SavePath { get { return SaveFile("FilePathName"); } }
	string BackupPath { get { return SaveFile("BackUpPathName"); } }

	[Fact]
	public void NewDeviceGetsAnEncryptedSaveWithBackupAndTheNextStartLoadsIt()
	{
		Boot();
		Assert.True(File.Exists(SavePath));
		Assert.Equal(File.ReadAllBytes(SavePath), File.ReadAllBytes(BackupPath));
		// The manager's name must not appear when the bytes are read as UTF-8 text, so the save is
		// not stored as plain readable text.
		Assert.DoesNotContain("StatusMgr", Encoding.UTF8.GetString(File.ReadAllBytes(SavePath)));

		Mgr<StatusMgr>().AddDp(1234);
		Mgr<StatusMgr>().AddLuck(2, 3);
		Mgr<TutorialMgr>().SetFlag(TutorialMgr.eFlags.HomePrologue);
		Mgr<CostumeMgr>().AcquireCostume(3);
		int slot = Mgr<StaminaMgr>().Supply(DateTime.UtcNow);
		// No Save call here: the changes are expected to be on disk after one frame and the
		// relaunch.
		EngineHost.Step();

		Relaunch();
		Assert.Equal(1234, Mgr<StatusMgr>().dpNum);
		// AddLuck(2, 3) adds up to the 5 luck read back here.
		Assert.Equal(5, Mgr<StatusMgr>().luckNum);
		Assert.True(Mgr<TutorialMgr>().IsFinished(TutorialMgr.eFlags.HomePrologue));
		Assert.True(Mgr<CostumeMgr>().costumeDatas[3].isAcquired);
		// A new save holds one costume, so acquiring costume 3 makes two.
		Assert.Equal(2, Mgr<CostumeMgr>().costumeNum);
		Assert.True(Mgr<StaminaMgr>().heartDatas[slot].isActive);
		Assert.Equal(1, Mgr<StaminaMgr>().staminaNum);
	}

	[Fact]
	public void ADamagedSaveFallsBackToTheBackupAndBothDamagedOrNoBackupGiveANewSave()
	{
		Boot();
		Mgr<StatusMgr>().AddDp(50);
		SaveMgr.Save();
		EngineHost.Step();

		// The files are damaged after the restart and before the next boot, so the game meets them
		// only when it loads.
		EngineHost.Restart();
		File.WriteAllBytes(SavePath, Encoding.UTF8.GetBytes("not a save"));
		Boot();
		Assert.Equal(50, Mgr<StatusMgr>().dpNum);
		// After falling back to the backup, the save file is written again and matches the backup
		// byte for byte.
		Assert.Equal(File.ReadAllBytes(BackupPath), File.ReadAllBytes(SavePath));

		EngineHost.Restart();
		File.WriteAllBytes(SavePath, new byte[100]);
		File.WriteAllBytes(BackupPath, new byte[3]);
		Boot();
		Assert.Equal(0, Mgr<StatusMgr>().dpNum);
		Assert.Equal(1, Mgr<CostumeMgr>().costumeNum);

		Relaunch();
		// The fresh save made when both files failed was written to disk, so a relaunch still
		// reads 0 DP and does not fall back to the old backup.
		Assert.Equal(0, Mgr<StatusMgr>().dpNum);

		EngineHost.Restart();
		File.WriteAllBytes(SavePath, new byte[100]);
		File.Delete(BackupPath);
		Boot();
		// With no backup left, the fresh save also writes a new backup identical to it.
		Assert.Equal(File.ReadAllBytes(SavePath), File.ReadAllBytes(BackupPath));
		Assert.Equal(1, Mgr<CostumeMgr>().costumeNum);
	}
}
