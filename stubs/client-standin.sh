#!/bin/sh
# Stand-in for the host programs that BvmsStarter starts: the operator client, the configuration
# client, the configuration wizard and the browser that opens the local page. None of them is on
# this machine. The tests copy this one file under each program's name. It appends its own name,
# its arguments, its working directory and its process id to the log that STUB_LOG names, then
# stays alive for a second, as a started program would.
printf '%s|%s|%s|%s\n' "${0##*/}" "$*" "$(pwd)" "$$" >> "${STUB_LOG:-/tmp/client-standin.log}"
sleep 1
