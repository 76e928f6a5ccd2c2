#!/usr/bin/env bash
# Builds every program into bin/ (the install folder) and runs the tests under Mono inside xvfb-run.
# Ends with the line "N passed, N failed".
set -eu
cd "$(dirname "$0")"
dotnet build tests/Tests.csproj -nologo -v q
bash .ci/printer  # the printer the print test prints to
runner="${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe"
rm -f tests/bin/results.xml
# The tests' own Mono registry (HKLM holds DataPath), so that no other run on the machine meets theirs.
export MONO_REGISTRY_PATH="${MONO_REGISTRY_PATH:-$PWD/tests/bin/registry}"
# Mono's file dialogs open in the desktop folder when the folder they last showed is gone (a test's
# deleted temporary folder), and stop on a message box when there is no desktop folder either.
mkdir -p "$HOME/Desktop"
status=0
MONO_IOMAP=all xvfb-run -a mono "$runner" tests/bin/Tests.dll -noappdomain -xml tests/bin/results.xml || status=$?
python3 - <<'PY'
import xml.etree.ElementTree as ET
a = ET.parse("tests/bin/results.xml").getroot().find("assembly")
print("%s passed, %s failed" % (a.get("passed"), int(a.get("failed")) + int(a.get("errors", "0"))))
PY
exit $status
