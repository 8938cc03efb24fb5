using System;
using System.IO;
using Xunit;

namespace USB_C_Dock_Firmware_Update_tool.Tests
{
    /// <summary>
    /// Utils as UpdateWindow and MainWindow use it, on the Config.ini that the build puts beside
    /// the test assembly. The tests share that file, so they stay in this one class and run in turn.
    /// </summary>
    public class UtilsTests
    {
        static readonly string BasePath = Path.GetDirectoryName(typeof(Utils).Assembly.Location) + Path.DirectorySeparatorChar;
        static readonly string ConfigPath = BasePath + Utils.ConfigFileName;

        /// <summary>
        /// Calls Utils.GetToolConfig in a domain whose base directory ends in a separator, as the
        /// program's own does. The domain that xunit makes under Mono has none, so Utils would look
        /// for "net48Config.ini". Gives TargetCount, AppResourcePath and TipsAfterAllUpdated.
        /// </summary>
        static string[] GetToolConfigBesideAssembly()
        {
            AppDomainSetup setup = new AppDomainSetup { ApplicationBase = BasePath };
            AppDomain domain = AppDomain.CreateDomain("Config", null, setup);
            try
            {
                var reader = (ConfigReader)domain.CreateInstanceAndUnwrap(
                    typeof(ConfigReader).Assembly.FullName, typeof(ConfigReader).FullName);
                return reader.Read();
            }
            finally
            {
                AppDomain.Unload(domain);
            }
        }

        public class ConfigReader : MarshalByRefObject
        {
            public string[] Read()
            {
                ToolConfig tc = Utils.GetToolConfig();
                return new[] { tc.TargetCount.ToString(), tc.AppResourcePath, tc.TipsAfterAllUpdated };
            }
        }

        [Fact]
        public void GetToolConfigReadsShippedConfig()
        {
            Assert.Equal(new[] { "2", "", @"tips\all_updated.txt" }, GetToolConfigBesideAssembly());
            Assert.True(File.Exists(BasePath + "tips/all_updated.txt"));
        }

        [Fact]
        public void GetToolConfigGivesZeroTargetsWithoutCountKey()
        {
            string shipped = File.ReadAllText(ConfigPath);
            try
            {
                File.WriteAllText(ConfigPath, "[Config]\nTipsAfterAllUpdated=done.txt\n");

                Assert.Equal(new[] { "0", "", "done.txt" }, GetToolConfigBesideAssembly());
            }
            finally
            {
                File.WriteAllText(ConfigPath, shipped);
            }
        }

        [Fact]
        public void ReadStringReadsTargetKeyAndEmptyWhenMissing()
        {
            Assert.Equal("USB hub", Utils.ReadString("target2", Utils.DisplayNameKey, ConfigPath));
            Assert.Equal("", Utils.ReadString("target2", Utils.UpdateOKTipsKey, ConfigPath));
            Assert.Equal("", Utils.ReadString("target1", Utils.DisplayNameKey, BasePath + "missing.ini"));
        }

        [Fact]
        public void ReadSectionsListsSectionsInFileOrder()
        {
            Assert.Equal("Config|target1|target2", string.Join("|", Utils.ReadSections(ConfigPath)));
        }

        [Fact]
        public void IsExistFileJoinsPathAndName()
        {
            Assert.True(Utils.IsExistFile(BasePath, Utils.ConfigFileName));
            Assert.False(Utils.IsExistFile(BasePath, "missing.ini"));
        }
    }
}
