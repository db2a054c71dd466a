#!/usr/bin/env bash
# Stand-in for the Windows registry values a user has and bac_fix.exe reads: the Personal
# (Documents) folder under Explorer\User Shell Folders and, when given, the add-ons' DLCBasePath
# under the XLive key. Writes them into Mono's own registry for the current $HOME.
# Usage: stubs/registry.sh PERSONAL_DIR [DLC_BASE_PATH]
set -eu
PERSONAL_DIR="$1" DLC_BASE_PATH="${2-}" csharp -e '
var personal = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(@"Software\Microsoft\Windows\CurrentVersion\Explorer\User Shell Folders");
personal.SetValue("Personal", Environment.GetEnvironmentVariable("PERSONAL_DIR"));
personal.Close();
var dlcBasePath = Environment.GetEnvironmentVariable("DLC_BASE_PATH");
if (dlcBasePath != "") {
    var xlive = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(@"Software\Classes\Software\Microsoft\XLive");
    xlive.SetValue("DLCBasePath", dlcBasePath);
    xlive.Close();
}
'
