// Boot and Save and restore.
using System.IO;
using System.Linq;
using Script.Base;
using Script.Data;
using Script.Services;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace GameTests
{
    public class BootTests : GameTest
    {
        [Fact]
        public void BootLoadsTheTablesRestoresThePlayerAndOpensTheTitleScreen()
        {
            Start();

            var data = DataManager.Data;
            // Requiring Engine.ErrorCount to be 0 makes any error counted while booting fail this
            // test, along with the checks on the loaded tables below.
            Assert.Equal(0, Engine.ErrorCount);
            Assert.True(Context.Instance.Get<DataManager>().IsInit);
            Assert.True(Context.Instance.Get<DiscountManager>().IsInit);
            Assert.NotEmpty(data.VehiclesData.List);
            Assert.NotNull(data.Prices.GetBoost());
            Assert.Equal(3, data.LevelTargets.GetLevelTargets(1).Length);
            Assert.False(data.InputVerifier.IsValid("admin"));
            // A fresh player already owns Rodge_Larger at index 0 and carries the default name.
            Assert.True(data.OwnedVehicles.IsOwned(Vehicles.Rodge_Larger, 0));
            Assert.Equal(data.DefaultPlayerName, data.PlayerName);
            Assert.Equal("TitleScreen", SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void MinAndMaxVehicleStatsSpanEveryVehicle()
        {
            Start();

            var data = DataManager.Data;
            var vehicles = data.VehiclesData.List;
            Assert.Equal(vehicles.Min(v => v.TopSpeed), data.MinPossibleSpeed);
            Assert.Equal(vehicles.Max(v => v.TopSpeed), data.MaxPossibleSpeed);
            Assert.Equal(vehicles.Min(v => v.Weight), data.MinPossibleWeight);
            Assert.Equal(vehicles.Min(v => v.Acceleration), data.MinPossibleAccel);
            // MinStyle is the lowest first multiplier over every style entry, and MaxStyle is the
            // highest fourth one (index 3).
            Assert.Equal(data.VehicleStyleData.List.Min(s => s.Mulitpliers[0]), data.MinStyle);
            Assert.Equal(data.VehicleStyleData.List.Max(s => s.Mulitpliers[3]), data.MaxStyle);
        }

        [Fact]
        public void QuittingSavesThePlayerAndTheNextStartRestoresIt()
        {
            Start();
            var data = DataManager.Data;
            data.Currency1 = 1234;
            data.Currency2 = 56;
            data.Rank = 3;
            data.XP = 789;
            data.AwardedStars = 7;
            data.SFXVolume = 0.5f;
            data.CountryCode = DataManager.CountryCodes.fr;
            data.OwnedVehicles.BuyVehicle(Vehicles.Rodge_Larger, 2);
            data.RecordsData.SetNewRecord(4, 88);
            data.Stats.IncStat(Stats_SO.StatOffsets.CarsDestroyed, 12);
            data.ChallengeMaster.UpdateTierSProgress(1);
            // The challenge state is captured before Quit, so the Save() after restart must match
            // it exactly. This checks the round trip of the whole challenge save, not only the
            // tier progress checked below.
            var challenges = data.ChallengeMaster.Save();
            TimeHandler.Instance.SetTimeStamp(2);
            Quit();

            Start();
            data = DataManager.Data;
            Assert.Equal(0, Engine.ErrorCount);
            Assert.Equal(1234, data.Currency1);
            Assert.Equal(56, data.Currency2);
            Assert.Equal(3, data.Rank);
            Assert.Equal(789, data.XP);
            Assert.Equal(7, data.AwardedStars);
            Assert.Equal(0.5f, data.SFXVolume);
            Assert.Equal(DataManager.CountryCodes.fr, data.CountryCode);
            Assert.True(data.OwnedVehicles.IsOwned(Vehicles.Rodge_Larger, 2));
            Assert.Equal(88, data.RecordsData.GetRecord(4));
            Assert.Equal(12, data.Stats.GetStat(Stats_SO.StatOffsets.CarsDestroyed));
            Assert.Equal(challenges, data.ChallengeMaster.Save());
            Assert.Equal(1, data.ChallengeMaster.ChallengeData.ChallengeSProgress);
            // Timer 2 was stamped before Quit, so more than 29 minutes on it after restart shows
            // that the stamp was saved and read back.
            Assert.True(TimeHandler.Instance.GetTimeStamp(2).TotalMinutes > 29);

            // SaveJSON writes under SaveFolder. The 12 cars destroyed set above must appear as
            // "Record":12, the same entry shape the old-format save below uses.
            data.Stats.SaveJSON("Stats.json", JsonUtility.ToJson(data.Stats.Save()));
            Assert.Contains("\"Record\":12", File.ReadAllText(Path.Combine(SaveFolder, "Stats.json")));
        }

        [Fact]
        public void ASaveFromBeforeAStatWasAddedOrWithoutOwnedVehiclesStartsAndSaves()
        {
            Start();
            Quit();
            // Stats in an older shape, with a single entry, and an empty OwnedVehicles object
            // replace the saved ones in PlayerPrefs; the next Start must read them.
            PlayerPrefs.SetString("Stats", "{\"SaveArray\":[{\"Record\":5}]}");
            PlayerPrefs.SetString("OwnedVehicles", "{}");
            PlayerPrefs.Save();

            Start();
            var data = DataManager.Data;
            // The single entry's Record 5 lands on CarsDestroyed, so that stat is read from the
            // first slot, while NitrosUsed, which has no entry, reads 0.
            Assert.Equal(5, data.Stats.GetStat(Stats_SO.StatOffsets.CarsDestroyed));
            Assert.Equal(0, data.Stats.GetStat(Stats_SO.StatOffsets.NitrosUsed));
            // An empty OwnedVehicles save still leaves index 0 of Rodge_Larger owned.
            Assert.True(data.OwnedVehicles.IsOwned(Vehicles.Rodge_Larger, 0));
            Quit();
            // This is checked after the second Quit, so errors from saving the upgraded data count
            // too.
            Assert.Equal(0, Engine.ErrorCount);
        }
    }
}
