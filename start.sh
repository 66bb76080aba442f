#!/bin/bash
# Builds welnoRen, prepares data/ and the settings, and serves the site on http://127.0.0.1:8080/
# through fastcgi-mono-server4 behind nginx (PORT, FASTCGI_PORT: other ports), with SpamAssassin's
# spamd for the spam check (SPAMD_PORT). Ctrl-C stops them all.
set -e
here=$(cd "$(dirname "$0")" && pwd)
# PORT and FASTCGI_PORT move the site off 8080 and 9000, so that two checkouts can serve beside each other.
port=${PORT:-8080}
fastcgi=${FASTCGI_PORT:-9000}
spamd_port=${SPAMD_PORT:-9783}
cd "$here"
dotnet build welnoRen.sln -nologo -v q

data="$here/data"
webroot="$here/003_welnoRenUIWeb/src"
mkdir -p "$data/root/bin" "$data/pub" "$data/tmp" "$data/nginx/body" "$data/nginx/fastcgi" "$data/nginx/proxy"
[ -d engine ] && cp -rn engine/. "$data/root/"
# The first account: an account of the engine is a folder of the publishing folder.
mkdir -p "$data/pub/Default"
# The data of the opt-in list service and shop stand-ins (stubs/OptInService, stubs/Shop): their examples.
mkdir -p "$data/optin"
cp -n stubs/OptInService/App_Data/*.xml "$data/optin/"
cp -n stubs/Shop/App_Data/shop.xml "$data/shop.xml"

# Settings: the code reads HKLM\Software\Active+\welnoRen; under Mono this is a file store.
reg="$data/registry/LocalMachine/software/active+/welnoren"
mkdir -p "$reg"
cat > "$reg/values.xml" <<XML
<values>
<value name="RootDir" type="string">$data/root</value>
<value name="PubDir" type="string">$data/pub</value>
<value name="FormAuthentication" type="int">1</value>
<value name="HideRememberMe" type="int">0</value>
<value name="DisableBugReport" type="int">1</value>
<value name="OptinUrl" type="string">http://127.0.0.1:$port/optin/</value>
<value name="welnoRenOptInServiceUrl" type="string">http://127.0.0.1:$port/OptInService/</value>
</values>
XML
# The engine's outgoing and incoming queues (a test message goes through an outgoing one).
mkdir -p "$reg/mailer"
cat > "$reg/mailer/values.xml" <<XML
<values>
<value name="SMTPServers" type="string">Outgoing 1;Outgoing 2</value>
<value name="IncomingQueues" type="string">Replies;Bounces</value>
</values>
XML
# The sign-in stand-in accepts the users listed here (name = password).
mkdir -p "$reg/users"
cat > "$reg/users/values.xml" <<XML
<values>
<value name="welnoren" type="string">welnoren</value>
<value name="welnoren@localhost" type="string">welnoren</value>
</values>
XML
# The shop is installed (the wizard offers its branch when this key is there).
mkdir -p "$data/registry/LocalMachine/software/cytania/pixi"
echo "<values></values>" > "$data/registry/LocalMachine/software/cytania/pixi/values.xml"
# File types as Windows keeps them, HKCR\.<ext> "Content Type": the API serves a mailing's files with them.
for t in htm:text/html html:text/html txt:text/plain xml:text/xml css:text/css js:application/javascript gif:image/gif jpg:image/jpeg jpeg:image/jpeg png:image/png pdf:application/pdf zip:application/zip csv:text/csv; do
    mkdir -p "$data/registry/ClassesRoot/.${t%%:*}"
    echo "<values><value name=\"Content Type\" type=\"string\">${t#*:}</value></values>" > "$data/registry/ClassesRoot/.${t%%:*}/values.xml"
done
# The model's settings: the spam check service, served beside the site (stubs/SpamChecker).
mkdir -p "$webroot/App_Data"
cat > "$webroot/App_Data/settings.config" <<XML
<welnoRen.Model.Properties.Settings>
<setting name="welnoRen_Model_SpamChecker_SpamCheckerService" serializeAs="String"><value>http://127.0.0.1:$port/SpamChecker/SpamCheckerService.asmx</value></setting>
</welnoRen.Model.Properties.Settings>
XML
export SPAMD_PORT=$spamd_port
export OPTIN_DATA="$data/optin" SHOP_DATA="$data/shop.xml"
export MONO_IOMAP=all
export MONO_REGISTRY_PATH="$data/registry"

sed -e "s#@DATA@#$data#g" -e "s#@WEBROOT@#$webroot#g" -e "s#@PORT@#$port#g" -e "s#@FASTCGI@#$fastcgi#g" nginx.conf > "$data/nginx/nginx.conf"

pids=()
stop() {
    trap - INT TERM EXIT
    kill "${pids[@]}" 2>/dev/null || true
    wait 2>/dev/null || true
}
trap stop INT TERM EXIT

spamd -L -x -i 127.0.0.1 -A 127.0.0.1 -p $spamd_port -m 2 -s "$data/spamd.log" &
pids+=($!)
fastcgi-mono-server4 /applications=/:"$webroot",/SpamChecker/:"$here/stubs/SpamChecker",/OptInService/:"$here/stubs/OptInService",/Shop/:"$here/stubs/Shop" /socket=tcp:127.0.0.1:$fastcgi > "$data/fastcgi.log" 2>&1 &
pids+=($!)
nginx -e "$data/nginx/error.log" -p "$data/nginx" -c "$data/nginx/nginx.conf" -g 'daemon off;' &
pids+=($!)

echo "welnoRen is at http://127.0.0.1:$port/ (Ctrl-C stops it)"
wait -n "${pids[@]}"
