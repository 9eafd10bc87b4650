/*
 * Checks that ConfigFile falls back to defaults for missing or unreadable values, refuses a bad
 * value, and writes its INI text in place. Also checks that IniFile reads bytes back only into a
 * buffer of the written length, and only from a value the byte overload wrote.
 */
using System;
using System.IO;
using Ini;
using Xunit;

namespace GvDownloader.Tests
{
    public class ConfigTests
    {
        [Fact]
        public void ConfigFileGivesDefaultsForMissingOrBadValuesAndReadsBackWhatItWrote()
        {
            // abc is not a number and yes is not the expected form, so KeepDays and AutoSyncEnable
            // are expected to read as their defaults, as the missing keys do.
            TestEnv.WriteConfig("[Storage]\r\nKeepDays=abc\r\n[Sync]\r\nAutoSyncEnable=yes\r\n");
            Assert.True(ConfigFile.DownloadAudio);
            Assert.Equal(1024U, ConfigFile.RecycleSizeMB);
            Assert.Equal(1U, ConfigFile.KeepDays);
            Assert.False(ConfigFile.AutoSyncEnable);

            ConfigFile.KeepDays = 9;
            ConfigFile.SyncAtTimeValue = new DateTime(2026, 1, 2, 7, 5, 30);
            ConfigFile.MaxDownloadSpeedKB = 250;
            Assert.Equal(9U, ConfigFile.KeepDays);
            // The time is kept as HH:mm, so the date and the 30 seconds drop and it reads back as
            // today at 07:05.
            Assert.Equal(DateTime.Today.AddHours(7).AddMinutes(5), ConfigFile.SyncAtTimeValue);
            Assert.Throws<ArgumentException>(() => ConfigFile.KeepDays = 0);
            // The refused KeepDays=0 left KeepDays=9 in place. Existing keys keep their place, new
            // keys go under their sections, and the new [Network] section comes last.
            Assert.Equal("[Storage]\r\nKeepDays=9\r\n[Sync]\r\nAutoSyncEnable=yes\r\nSyncAtTimeValue=07:05\r\n[Network]\r\nDeviceMaxDownloadSpeedKB=250\r\n",
                File.ReadAllText(Path.Combine(TestEnv.Root, "GvSDCardSync.ini")));
        }

        [Fact]
        public void IniFileReadsBytesBackOnlyWithTheirSizeAndChecksum()
        {
            IniFile ini = new IniFile(TestEnv.NewFolder() + @"\bytes.ini");
            ini.IniWriteValue("Data", "Key", new byte[] { 1, 2, 0xFE });
            byte[] back = new byte[3];
            Assert.True(ini.IniReadValue("Data", "Key", back));
            Assert.Equal(new byte[] { 1, 2, 0xFE }, back);
            Assert.False(ini.IniReadValue("Data", "Key", new byte[4]));
            // A value written as a plain string, not by the byte overload, is refused by the byte
            // read.
            ini.IniWriteValue("Data", "Key", "0102FE00");
            Assert.False(ini.IniReadValue("Data", "Key", back));
        }
    }
}
