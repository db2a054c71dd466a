#!/usr/bin/env bash
# End-to-end tests: builds bac_fix.exe, then runs it under Mono as a user does, from a fresh game
# folder with a fresh HOME whose registry stubs/registry.sh seeds. One program run a case.
set -u
cd "$(dirname "$0")/.."
root=$(pwd)
dotnet build -c Release -nologo -v q || exit 1
exe="$root/bin/Release/net48/bac_fix.exe"
passed=0
failed=0
tmp=$(mktemp -d)
trap 'rm -rf "$tmp"' EXIT
addon_content="57520fa0/00000002/201b4d3075a100be02471cd4526747665a59b573/Content"  # the first add-on's Content folder under DLCBasePath

check() { # DESCRIPTION TEST-COMMAND...
    if "${@:2}"; then passed=$((passed + 1)); else failed=$((failed + 1)); echo "FAIL: $1"; fi
}
same() { [ -f "$1" ] && [ "$(cat "$1")" = "$2" ]; }
put() { mkdir -p "$(dirname "$1")" && printf '%s' "$2" > "$1"; }

# new_case [DLC]: fresh folders, the registry seeded (with DLCBasePath when DLC is given)
new_case() {
    work=$(mktemp -d -p "$tmp")
    home="$work/home" game="$work/game" docs="$work/docs" dlc="$work/dlc"
    mkdir -p "$home" "$game" "$docs" "$dlc"
    HOME="$home" "$root/stubs/registry.sh" "$docs" ${1:+"$dlc"}
}
run_program() {
    (cd "$game" && HOME="$home" MONO_IOMAP=all mono "$exe") > "$work/out" 2>&1
    status=$?
}

echo "case a: add-on relocation"
new_case dlc
content="$dlc/$addon_content"
cooked="$game/BmGame/CookedPCConsole"
put "$content/PDLC.int" "language"
put "$content/PDLCIN.upk" "PDLCIN new"
put "$content/PDLCOW.upk" "PDLCOW new"
put "$content/PDLCOW_RC2_Ch2a.upk" "RC2 plain"
put "$cooked/PDLCOW.upk" "PDLCOW old"
put "$dlc/57520fa0/00000002/e66e947af4d9d19e8366baec664a0de4541dd18f/Content/MeatPacking_B1.upk" "meat"
run_program
check "language file deleted" [ ! -e "$content/PDLC.int" ]
check "PDLCIN.upk moved" same "$cooked/PDLCIN.upk" "PDLCIN new"
check "PDLCIN.upk left the add-on" [ ! -e "$content/PDLCIN.upk" ]
check "older PDLCOW.upk replaced" same "$cooked/PDLCOW.upk" "PDLCOW new"
check "PDLCOW_RC2_Ch2a.upk deleted, not moved" [ ! -e "$content/PDLCOW_RC2_Ch2a.upk" -a ! -e "$cooked/PDLCOW_RC2_Ch2a.upk" ]
check "MeatPacking_B1.upk moved" same "$cooked/MeatPacking_B1.upk" "meat"
check "no backslash file names in the game folder" [ -z "$(find "$game" -name '*\\*')" ]

echo "case b: cache clear"
new_case
cache="$docs/WB Games/Batman Arkham City/BmGame/Localization"
put "$cache/INT/cached.int" "cached"
run_program
check "cached localization folder deleted" [ ! -e "$cache" ]
check "Personal folder stays" [ -d "$docs" ]

echo "case c: localization copies"
new_case
int="$game/BmGame/Localization/INT"
put "$int/Batman_Animated.int" "animated"
put "$int/DLCChallenge1.INT" "challenge"
mkdir -p "$game/200860" "$game/200890"
run_program
check "copy into 200860" same "$game/200860/Batman_Animated.int" "animated"
check "copy into 200890" same "$game/200890/DLCChallenge1.INT" "challenge"
check "sources stay" same "$int/Batman_Animated.int" "animated"
check "sources stay" same "$int/DLCChallenge1.INT" "challenge"

echo "case d: no XLive key, no 200890 folder"
new_case
stray="$dlc/$addon_content/PDLCIN.upk"
put "$stray" "untouched"
put "$game/BmGame/Localization/INT/Batman_Beyond.int" "beyond"
put "$game/BmGame/Localization/INT/DLCChallenge2.int" "challenge"
mkdir -p "$game/200860" "$game/BmGame/CookedPCConsole"
run_program
check "add-on file untouched" same "$stray" "untouched"
check "200860 copy still made" same "$game/200860/Batman_Beyond.int" "beyond"
check "run prints !- Done" grep -qx -- '!- Done' "$work/out"
check "run exits 0" [ "$status" -eq 0 ]

echo "$passed passed, $failed failed"
[ "$failed" -eq 0 ]
