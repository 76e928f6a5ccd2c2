#!/usr/bin/env bash
# Start command: does what the installer would, then runs a program from bin/ (the install folder).
#   bash start.sh lanrotor|update|backup|UpdateUserDatabase [args...]
# Install step: the data folder ($LANROTOR_DATA, else ~/lanrotor-data) with its Hymnals/ and
# Lectionaries/ folders; the templates of bin/Templates (user.mdb, system.mdb, the seeded hymnals and
# lectionaries, the Bible esv.xml) copied there when absent (never over a user's); and DataPath written
# to Mono's registry (HKLM). Mono keeps HKLM in /etc/mono/registry; where that is not writable, in
# .lanrotor-registry beside the data folder (MONO_REGISTRY_PATH, for writer and program).
set -eu
here="$(cd "$(dirname "$0")" && pwd)"
program="${1:-}"
case "$program" in
	lanrotor|update|backup|UpdateUserDatabase) shift ;;
	*) echo "usage: bash start.sh lanrotor|update|backup|UpdateUserDatabase [args...]" >&2; exit 2 ;;
esac
data="${LANROTOR_DATA:-$HOME/lanrotor-data}"
mkdir -p "$data/Hymnals" "$data/Lectionaries"
data="$(cd "$data" && pwd)"
shopt -s nullglob
for file in user.mdb system.mdb esv.xml "$here"/bin/Templates/{Hymnals,Lectionaries}/*.mdb; do
	file="${file#"$here/bin/Templates/"}"
	[ -e "$data/$file" ] || cp "$here/bin/Templates/$file" "$data/$file"
done
shopt -u nullglob
if [ -z "${MONO_REGISTRY_PATH:-}" ] && [ ! -w /etc/mono/registry ]; then
	export MONO_REGISTRY_PATH="$(dirname "$data")/.lanrotor-registry"
fi
DATA_PATH="$data/" csharp -e 'using (var key = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(@"Software\Ixnenor Publishing House\Lutheran Service Builder 1.0")) key.SetValue("DataPath", System.Environment.GetEnvironmentVariable("DATA_PATH"));'
# The maker's web services: their stand-in (bin/services.exe) answers at the address of the program's
# .config. Unless something answers there already, it is started in the background with the updates
# folder $LANROTOR_UPDATES (else lanrotor-updates beside the data folder; see README) and its store
# (usage reports, downloads, log) in .lanrotor-services beside the data folder.
if [ "$program" = lanrotor ] || [ "$program" = update ]; then
	url="$(sed -n 's|.*key="LANROTOR\.[A-Za-z]*\.[A-Za-z]*" value="\(http://[^/"]*/\).*|\1|p' "$here/bin/$program.exe.config" | head -n 1)"
	address="${url#http://}"; address="${address%/}"
	if ! (exec 3<>"/dev/tcp/${address%:*}/${address##*:}") 2>/dev/null; then
		store="$(dirname "$data")/.lanrotor-services"
		mkdir -p "$store"; : >"$store/server.log"
		nohup mono "$here/bin/services.exe" --url "$url" --updates "${LANROTOR_UPDATES:-$(dirname "$data")/lanrotor-updates}" \
			--store "$store" >"$store/server.log" 2>&1 &
		for i in $(seq 50); do grep -q '^Listening' "$store/server.log" && break; sleep 0.2; done
	fi
fi
# The desktop's browser launcher: its stand-in (stubs/browser/xdg-open) records the web addresses the
# program opens, in $LANROTOR_BROWSER_LOG (else ~/.lanrotor-browser.log).
export PATH="$here/stubs/browser:$PATH"
# Help > Help opens the program's help file (lanrotor.chm) with the help viewer that Mono starts: $MONO_HELP_VIEWER,
# the desktop's launcher, as Windows opens a .chm with its viewer.
export MONO_HELP_VIEWER="${MONO_HELP_VIEWER:-xdg-open}"
# Windows Installer's stand-in (stubs/Msiexec/msiexec), found on PATH as the programs start "msiexec" on exit.
export PATH="$here/stubs/Msiexec:$PATH"
export MONO_IOMAP=all
if [ -z "${DISPLAY:-}" ]; then
	exec xvfb-run -a mono "$here/bin/$program.exe" "$@"
fi
exec mono "$here/bin/$program.exe" "$@"
