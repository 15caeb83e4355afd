#!/usr/bin/env bash
# Stand-in for Windows Explorer's part: Explorer records the documents folder as the value
# Personal of HKCU\software\microsoft\windows\currentversion\explorer\shell folders, which the
# form's Load handler reads. Mono keeps HKEY_CURRENT_USER as files under
# $HOME/.mono/registry/CurrentUser/, so this writes that key's values.xml there.
# Usage: stubs/shell-folders.sh DIR
set -eu
[ $# -eq 1 ] || { echo "usage: $0 DIR" >&2; exit 2; }
dir=$(realpath -m "$1")
dir=${dir//&/&amp;}; dir=${dir//</&lt;}; dir=${dir//>/&gt;}
key="$HOME/.mono/registry/CurrentUser/software/microsoft/windows/currentversion/explorer/shell folders"
mkdir -p "$key"
printf '<values>\n<value name="Personal"\ntype="string">%s</value>\n</values>\n' "$dir" > "$key/values.xml"
