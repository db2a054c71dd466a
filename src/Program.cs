/*
 * Rearranges add-on content for a game install and refreshes its localization files, working from
 * the process's current directory. Main reads a DLC base folder from the current user's registry.
 * Under three fixed package subfolders it deletes some files with DelFile and relocates the rest
 * into BmGame\CookedPCConsole with MoveFile. It then removes the per-user Localization folder
 * under the Documents path and copies localization files into the 200860 and 200890 folders with
 * CopyFile. Each helper prints a line only when it acted, and on a rerun the deletes and moves
 * find no source files and do nothing.
 */
using System;
using Microsoft.Win32;
using System.IO;

namespace bac_fix
{
    class Program
    {
        /// <summary>
        /// Deletes the file only if it exists, so a missing file is skipped quietly. File.Exists
        /// returns false for a null or malformed path. A failing delete, such as access denied or a
        /// file in use, is not caught and ends the program.
        /// </summary>
        static void DelFile(string path)
        {
            if(File.Exists(path))
            {
                File.Delete(path);
                Console.WriteLine("已删除：" + path);
            }
        }

        /// <summary>
        /// Overwrites Dpath if it already exists. Any failure is swallowed and nothing is printed,
        /// so a missing source file or a destination folder that does not exist leaves no trace in
        /// the output.
        /// </summary>
        static void CopyFile(string Spath,string Dpath)
        {
            try
            {
                File.Copy(Spath, Dpath, true);
                Console.WriteLine("已复制：" + Dpath);
            }
            catch (Exception)
            {

            }
        }
        /// <summary>
        /// Relocates one file, replacing whatever is at the destination. It does nothing when the
        /// source is absent, which is what makes repeated runs harmless.
        /// </summary>
        static void MoveFile(string Spath, string Dpath)
        {
            if (!File.Exists(Spath))
            {
                // A missing source is the normal case after a first run, since the file has
                // already been moved away.
                return;
            }
            // Resolves a relative Dpath against the current directory. For example,
            // BmGame\CookedPCConsole\PDLCOW.upk becomes <current
            // dir>\BmGame\CookedPCConsole\PDLCOW.upk. The target folder must already exist or
            // File.Move throws.
            Dpath = Path.GetFullPath(Dpath);
            if (File.Exists(Dpath))
            {
                // The two-argument File.Move throws if the destination exists, so the old copy is
                // removed first. The two steps are not atomic: if the move then fails, the source
                // stays in place and the old destination is already gone.
                File.Delete(Dpath);
            }
            File.Move(Spath, Dpath);
            Console.WriteLine("已移动：" + Dpath);
        }

        static void Main(string[] args)
        {
            // OpenSubKey opens the key read-only and returns null when it is absent, which the
            // next line turns into a null path.
            RegistryKey xliveKey = Registry.CurrentUser.OpenSubKey(@"Software\Classes\Software\Microsoft\XLive\");
            string DlcPath = xliveKey == null ? null : (string)xliveKey.GetValue("DLCBasePath");
            // Without the registry value, the whole DLC pass is skipped and control goes straight
            // to the localization step.
            if (DlcPath != null)
            {
                // Each path is the registry folder joined with a fixed package subfolder and
                // Content. Every call checks only its own file, so any file already handled by an
                // earlier run is simply skipped.
                DelFile(DlcPath + @"\57520fa0\00000002\201b4d3075a100be02471cd4526747665a59b573\Content\FRONTEND.INT");
                DelFile(DlcPath + @"\57520fa0\00000002\201b4d3075a100be02471cd4526747665a59b573\Content\GFxUI.int");
                DelFile(DlcPath + @"\57520fa0\00000002\201b4d3075a100be02471cd4526747665a59b573\Content\PDLC.int");
                DelFile(DlcPath + @"\57520fa0\00000002\201b4d3075a100be02471cd4526747665a59b573\Content\STORYDLC1.Int");
                DelFile(DlcPath + @"\57520fa0\00000002\201b4d3075a100be02471cd4526747665a59b573\Content\LH-Int-PDLCOW1_01_SF.upk");
                DelFile(DlcPath + @"\57520fa0\00000002\201b4d3075a100be02471cd4526747665a59b573\Content\LH-Int-PDLCOW2_01_SF.upk");
                DelFile(DlcPath + @"\57520fa0\00000002\201b4d3075a100be02471cd4526747665a59b573\Content\LH-Int-PDLCOW3_01_SF.upk");
                DelFile(DlcPath + @"\57520fa0\00000002\201b4d3075a100be02471cd4526747665a59b573\Content\LH-Int-PDLCOW4_01_SF.upk");


                // Destinations are relative to the current directory, so the program has to run
                // from the folder that holds BmGame. An uncaught exception in any move stops all
                // remaining moves as well as the localization step.
                MoveFile(DlcPath + @"\57520fa0\00000002\201b4d3075a100be02471cd4526747665a59b573\Content\PDLCIN.upk", @"BmGame\CookedPCConsole\PDLCIN.upk");
                MoveFile(DlcPath + @"\57520fa0\00000002\201b4d3075a100be02471cd4526747665a59b573\Content\PDLCIN_A1_Anim.upk", @"BmGame\CookedPCConsole\PDLCIN_A1_Anim.upk");
                MoveFile(DlcPath + @"\57520fa0\00000002\201b4d3075a100be02471cd4526747665a59b573\Content\PDLCIN_A1_Anim2.upk", @"BmGame\CookedPCConsole\PDLCIN_A1_Anim2.upk");

                MoveFile(DlcPath + @"\57520fa0\00000002\201b4d3075a100be02471cd4526747665a59b573\Content\PDLCIN_A1_Design_Ch1.upk", @"BmGame\CookedPCConsole\PDLCIN_A1_Design_Ch1.upk");
                MoveFile(DlcPath + @"\57520fa0\00000002\201b4d3075a100be02471cd4526747665a59b573\Content\PDLCIN_A1_Design_Ch3.upk", @"BmGame\CookedPCConsole\PDLCIN_A1_Design_Ch3.upk");

                MoveFile(DlcPath + @"\57520fa0\00000002\201b4d3075a100be02471cd4526747665a59b573\Content\PDLCIN_B1_Anim2.upk", @"BmGame\CookedPCConsole\PDLCIN_B1_Anim2.upk");
                MoveFile(DlcPath + @"\57520fa0\00000002\201b4d3075a100be02471cd4526747665a59b573\Content\PDLCIN_B1_Anim_Ch2.upk", @"BmGame\CookedPCConsole\PDLCIN_B1_Anim_Ch2.upk");

                MoveFile(DlcPath + @"\57520fa0\00000002\201b4d3075a100be02471cd4526747665a59b573\Content\PDLCIN_B1_Design_Ch1.upk", @"BmGame\CookedPCConsole\PDLCIN_B1_Design_Ch1.upk");
                MoveFile(DlcPath + @"\57520fa0\00000002\201b4d3075a100be02471cd4526747665a59b573\Content\PDLCIN_B1_Design_Ch2.upk", @"BmGame\CookedPCConsole\PDLCIN_B1_Design_Ch2.upk");
                MoveFile(DlcPath + @"\57520fa0\00000002\201b4d3075a100be02471cd4526747665a59b573\Content\PDLCIN_B1_Design_Ch3.upk", @"BmGame\CookedPCConsole\PDLCIN_B1_Design_Ch3.upk");
                MoveFile(DlcPath + @"\57520fa0\00000002\201b4d3075a100be02471cd4526747665a59b573\Content\PDLCIN_B1_Design_Ch4.upk", @"BmGame\CookedPCConsole\PDLCIN_B1_Design_Ch4.upk");

                MoveFile(DlcPath + @"\57520fa0\00000002\201b4d3075a100be02471cd4526747665a59b573\Content\PDLCIN_B2_Design_Ch1.upk", @"BmGame\CookedPCConsole\PDLCIN_B2_Design_Ch1.upk");
                MoveFile(DlcPath + @"\57520fa0\00000002\201b4d3075a100be02471cd4526747665a59b573\Content\PDLCIN_B2_Design_Ch2.upk", @"BmGame\CookedPCConsole\PDLCIN_B2_Design_Ch2.upk");
                MoveFile(DlcPath + @"\57520fa0\00000002\201b4d3075a100be02471cd4526747665a59b573\Content\PDLCIN_B2_Design_Ch4.upk", @"BmGame\CookedPCConsole\PDLCIN_B2_Design_Ch4.upk");

                MoveFile(DlcPath + @"\57520fa0\00000002\201b4d3075a100be02471cd4526747665a59b573\Content\PDLCIN_B3.upk", @"BmGame\CookedPCConsole\PDLCIN_B3.upk");
                MoveFile(DlcPath + @"\57520fa0\00000002\201b4d3075a100be02471cd4526747665a59b573\Content\PDLCIN_B3_Anim.upk", @"BmGame\CookedPCConsole\PDLCIN_B3_Anim.upk");
                MoveFile(DlcPath + @"\57520fa0\00000002\201b4d3075a100be02471cd4526747665a59b573\Content\PDLCIN_B3_Anim2.upk", @"BmGame\CookedPCConsole\PDLCIN_B3_Anim2.upk");

                MoveFile(DlcPath + @"\57520fa0\00000002\201b4d3075a100be02471cd4526747665a59b573\Content\PDLCIN_B3_Design_Ch3.upk", @"BmGame\CookedPCConsole\PDLCIN_B3_Design_Ch3.upk");
                MoveFile(DlcPath + @"\57520fa0\00000002\201b4d3075a100be02471cd4526747665a59b573\Content\PDLCIN_B3_Design_Ch4.upk", @"BmGame\CookedPCConsole\PDLCIN_B3_Design_Ch4.upk");

                MoveFile(DlcPath + @"\57520fa0\00000002\201b4d3075a100be02471cd4526747665a59b573\Content\PDLCIN_C1_Design_Ch1.upk", @"BmGame\CookedPCConsole\PDLCIN_C1_Design_Ch1.upk");
                MoveFile(DlcPath + @"\57520fa0\00000002\201b4d3075a100be02471cd4526747665a59b573\Content\PDLCIN_C2_Design_Ch3.upk", @"BmGame\CookedPCConsole\PDLCIN_C2_Design_Ch3.upk");

                MoveFile(DlcPath + @"\57520fa0\00000002\201b4d3075a100be02471cd4526747665a59b573\Content\PDLCIN__Ch4.upk", @"BmGame\CookedPCConsole\PDLCIN__Ch4.upk");


                MoveFile(DlcPath + @"\57520fa0\00000002\201b4d3075a100be02471cd4526747665a59b573\Content\PDLCOW.upk", @"BmGame\CookedPCConsole\PDLCOW.upk");
                // Within this PDLCOW group some files are deleted instead of moved. Every move in
                // the program keeps the source file name at the destination.
                DelFile(DlcPath + @"\57520fa0\00000002\201b4d3075a100be02471cd4526747665a59b573\Content\PDLCOW_C1_Ch2b.upk");
                DelFile(DlcPath + @"\57520fa0\00000002\201b4d3075a100be02471cd4526747665a59b573\Content\PDLCOW_C4_Ch2b.upk");
                MoveFile(DlcPath + @"\57520fa0\00000002\201b4d3075a100be02471cd4526747665a59b573\Content\PDLCOW_C5_Ch2b.upk", @"BmGame\CookedPCConsole\PDLCOW_C5_Ch2b.upk");
                MoveFile(DlcPath + @"\57520fa0\00000002\201b4d3075a100be02471cd4526747665a59b573\Content\PDLCOW_C7.upk", @"BmGame\CookedPCConsole\PDLCOW_C7.upk");
                MoveFile(DlcPath + @"\57520fa0\00000002\201b4d3075a100be02471cd4526747665a59b573\Content\PDLCOW_C7_Ch2b.upk", @"BmGame\CookedPCConsole\PDLCOW_C7_Ch2b.upk");
                MoveFile(DlcPath + @"\57520fa0\00000002\201b4d3075a100be02471cd4526747665a59b573\Content\PDLCOW_R8.upk", @"BmGame\CookedPCConsole\PDLCOW_R8.upk");
                MoveFile(DlcPath + @"\57520fa0\00000002\201b4d3075a100be02471cd4526747665a59b573\Content\PDLCOW_R8_Ch2a.upk", @"BmGame\CookedPCConsole\PDLCOW_R8_Ch2a.upk");
                MoveFile(DlcPath + @"\57520fa0\00000002\201b4d3075a100be02471cd4526747665a59b573\Content\PDLCOW_R8_Ch2b.upk", @"BmGame\CookedPCConsole\PDLCOW_R8_Ch2b.upk");
                MoveFile(DlcPath + @"\57520fa0\00000002\201b4d3075a100be02471cd4526747665a59b573\Content\PDLCOW_RC1_Ch2a.upk", @"BmGame\CookedPCConsole\PDLCOW_RC1_Ch2a.upk");
                MoveFile(DlcPath + @"\57520fa0\00000002\201b4d3075a100be02471cd4526747665a59b573\Content\PDLCOW_RC1_Ch2b.upk", @"BmGame\CookedPCConsole\PDLCOW_RC1_Ch2b.upk");
                DelFile(DlcPath + @"\57520fa0\00000002\201b4d3075a100be02471cd4526747665a59b573\Content\PDLCOW_RC2_Ch2a.upk");

                MoveFile(DlcPath + @"\57520fa0\00000002\201b4d3075a100be02471cd4526747665a59b573\Content\PDLCOW_RC2_Ch2a_LOD.upk", @"BmGame\CookedPCConsole\PDLCOW_RC2_Ch2a_LOD.upk");
                DelFile(DlcPath + @"\57520fa0\00000002\201b4d3075a100be02471cd4526747665a59b573\Content\PDLCOW_RC2_Ch2b.upk");

                MoveFile(DlcPath + @"\57520fa0\00000002\201b4d3075a100be02471cd4526747665a59b573\Content\PDLCOW_RC2_Ch2b_LOD.upk", @"BmGame\CookedPCConsole\PDLCOW_RC2_Ch2b_LOD.upk");

                MoveFile(DlcPath + @"\57520fa0\00000002\201b4d3075a100be02471cd4526747665a59b573\Content\PDLCOW_RC3_Ch2a.upk", @"BmGame\CookedPCConsole\PDLCOW_RC3_Ch2a.upk");
                MoveFile(DlcPath + @"\57520fa0\00000002\201b4d3075a100be02471cd4526747665a59b573\Content\PDLCOW_RC3_Ch2b.upk", @"BmGame\CookedPCConsole\PDLCOW_RC3_Ch2b.upk");

                MoveFile(DlcPath + @"\57520fa0\00000002\201b4d3075a100be02471cd4526747665a59b573\Content\PDLCOW_RC5_Ch2a.upk", @"BmGame\CookedPCConsole\PDLCOW_RC5_Ch2a.upk");
                MoveFile(DlcPath + @"\57520fa0\00000002\201b4d3075a100be02471cd4526747665a59b573\Content\PDLCOW_RC5_Ch2b.upk", @"BmGame\CookedPCConsole\PDLCOW_RC5_Ch2b.upk");

                MoveFile(DlcPath + @"\57520fa0\00000002\201b4d3075a100be02471cd4526747665a59b573\Content\PDLCSM_B1.upk", @"BmGame\CookedPCConsole\PDLCSM_B1.upk");
                MoveFile(DlcPath + @"\57520fa0\00000002\201b4d3075a100be02471cd4526747665a59b573\Content\PDLCSM_B1_Design_Ch2.upk", @"BmGame\CookedPCConsole\PDLCSM_B1_Design_Ch2.upk");
                MoveFile(DlcPath + @"\57520fa0\00000002\201b4d3075a100be02471cd4526747665a59b573\Content\PDLC_Death_Harley.upk", @"BmGame\CookedPCConsole\PDLC_Death_Harley.upk");


                // Second package subfolder: its .int files are deleted and its two .upk files join
                // the others in CookedPCConsole.
                DelFile(DlcPath + @"\57520fa0\00000002\e19917e14fbc2152660d8d975962a1944f4962f7\Content\DLCChallenge4.int");
                DelFile(DlcPath + @"\57520fa0\00000002\e19917e14fbc2152660d8d975962a1944f4962f7\Content\NightWing.int");
                DelFile(DlcPath + @"\57520fa0\00000002\e19917e14fbc2152660d8d975962a1944f4962f7\Content\NightWing_Animated.int");
                MoveFile(DlcPath + @"\57520fa0\00000002\e19917e14fbc2152660d8d975962a1944f4962f7\Content\WayneArmory.upk", @"BmGame\CookedPCConsole\WayneArmory.upk");
                MoveFile(DlcPath + @"\57520fa0\00000002\e19917e14fbc2152660d8d975962a1944f4962f7\Content\WayneManor.upk", @"BmGame\CookedPCConsole\WayneManor.upk");


                // Third package subfolder, handled the same way: one .upk is moved and the .int
                // files are deleted.
                DelFile(DlcPath + @"\57520fa0\00000002\e66e947af4d9d19e8366baec664a0de4541dd18f\Content\DLCChallenge3.int");
                MoveFile(DlcPath + @"\57520fa0\00000002\e66e947af4d9d19e8366baec664a0de4541dd18f\Content\MeatPacking_B1.upk", @"BmGame\CookedPCConsole\MeatPacking_B1.upk");

                DelFile(DlcPath + @"\57520fa0\00000002\e66e947af4d9d19e8366baec664a0de4541dd18f\Content\Robin.int");
                DelFile(DlcPath + @"\57520fa0\00000002\e66e947af4d9d19e8366baec664a0de4541dd18f\Content\Robin_Animated.int");
                DelFile(DlcPath + @"\57520fa0\00000002\e66e947af4d9d19e8366baec664a0de4541dd18f\Content\Robin_Red.int");

            }

            // GetValue expands REG_EXPAND_SZ data by default, so a stored value like
            // %USERPROFILE%\Documents arrives as a full path that Directory.Exists can test.
            RegistryKey shellFoldersKey = Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\Explorer\User Shell Folders\");
            // This key is assumed to exist. A null shellFoldersKey throws here, before any localization
            // work.
            string personalPath = (string)shellFoldersKey.GetValue("Personal");
            // The null check covers a missing Personal value. Directory.Exists keeps a rerun from
            // failing once the folder is already gone.
            if(personalPath!=null && Directory.Exists(personalPath+@"\WB Games\Batman Arkham City\BmGame\Localization\"))
            {
                // The recursive delete removes the folder with every file and subfolder in it. A
                // locked or read-only file makes it throw, and since nothing catches that, the
                // program ends before any copies.
                new DirectoryInfo(personalPath + @"\WB Games\Batman Arkham City\BmGame\Localization\").Delete(true);
                Console.WriteLine("已删除：" + personalPath + @"\WB Games\Batman Arkham City\BmGame\Localization\");
            }
            // Source and destination are both relative to the current directory. File.Copy does
            // not create the 200860 folder, so if that folder is missing every copy into it fails
            // silently inside CopyFile.
            CopyFile(@"BmGame\Localization\INT\Batman_Animated.int", @"200860\Batman_Animated.int");
            CopyFile(@"BmGame\Localization\INT\Batman_Beyond.int", @"200860\Batman_Beyond.int");
            CopyFile(@"BmGame\Localization\INT\Batman_Corps.int", @"200860\Batman_Corps.int");
            CopyFile(@"BmGame\Localization\INT\Batman_Dark_Knight.int", @"200860\Batman_Dark_Knight.int");
            CopyFile(@"BmGame\Localization\INT\Batman_Earth1.int", @"200860\Batman_Earth1.int");
            CopyFile(@"BmGame\Localization\INT\Batman_Seventies.int", @"200860\Batman_Seventies.int");
            CopyFile(@"BmGame\Localization\INT\Batman_Year_one.int", @"200860\Batman_Year_one.int");
            // Challenge files go to 200890 instead. Names pass through unchanged, so
            // DLCChallenge1.INT keeps its upper-case extension at the destination.
            CopyFile(@"BmGame\Localization\INT\DLCChallenge1.INT", @"200890\DLCChallenge1.INT");
            CopyFile(@"BmGame\Localization\INT\DLCChallenge2.int", @"200890\DLCChallenge2.int");
            CopyFile(@"BmGame\Localization\INT\DLCChallenge5.int", @"200890\DLCChallenge5.int");
            
            // Printed whether or not the DLC pass ran and however many copies failed, so it only
            // shows that no exception stopped the run.
            Console.WriteLine("!- Done");
        }
    }
}
