#!/bin/bash
# Stand-in device: sets up this machine (as root) as the recorder reached over SSH/SFTP on 127.0.0.1:22 and over
# its serial line, the pseudo-terminal /dev/standin-device-serial.
# Usage: bash stubs/device/setup.sh [configuration.cid]  (companions .st/.extref/.xml beside it are taken too)
set -euo pipefail
here=$(cd "$(dirname "$0")" && pwd)
cid=${1:-}
if [ "$(id -u)" -ne 0 ]; then
    echo "setup.sh: run as root" >&2
    exit 1
fi

# Packages; a policy-rc.d keeps the system's own ssh service from starting on all addresses.
if [ "$(dpkg-query -W -f='${db:Status-Status}\n' openssh-server sudo socat 2> /dev/null | grep -c '^installed$')" -ne 3 ]; then
    policy=
    if [ ! -e /usr/sbin/policy-rc.d ]; then
        printf '#!/bin/sh\nexit 101\n' > /usr/sbin/policy-rc.d
        chmod 755 /usr/sbin/policy-rc.d
        policy=1
    fi
    if ! apt-cache show openssh-server sudo socat > /dev/null 2>&1; then
        apt-get update
    fi
    export DEBIAN_FRONTEND=noninteractive
    apt-get install -y --no-install-recommends openssh-server sudo socat ||
        { apt-get update && apt-get install -y --no-install-recommends openssh-server sudo socat; }
    if [ -n "$policy" ]; then rm -f /usr/sbin/policy-rc.d; fi
fi

# Device accounts, passwords from the accounts file (user:password lines).
while IFS=: read -r user password; do
    if ! id -u "$user" > /dev/null 2>&1; then
        # "adm" is also a Debian system group: the account then takes it as its group.
        if getent group "$user" > /dev/null; then
            useradd -m -s /bin/bash -g "$user" "$user"
        else
            useradd -m -s /bin/bash "$user"
        fi
    fi
    home=$(getent passwd "$user" | cut -d: -f6)
    mkdir -p "$home"
    chown "$user:" "$home"
    echo "$user:$password" | chpasswd
done < "$here/accounts"

# Commands at the paths the configurator calls; never over a file that is not a stand-in.
install_standin() {
    if [ -e "$2" ] && ! grep -q '^# Stand-in device' "$2"; then
        echo "setup.sh: $2 exists and is not a stand-in; not replaced" >&2
        exit 1
    fi
    install -D -m 755 "$1" "$2"
}
for f in "$here"/bin/*; do
    install_standin "$f" "/bin/$(basename "$f")"
done
install_standin "$here/wrap/sudo" /opt/standin-device/bin/sudo
install_standin "$here/wrap/reboot" /opt/standin-device/sbin/reboot
install_standin "$here/wrap/usermod" /opt/standin-device/sbin/usermod
visudo -cqf "$here/sudoers"
install -m 440 "$here/sudoers" /etc/sudoers.d/standin-device

# Device files.
echo DR601OB1B1P1P1P1P11F1020A > /etc/cortec
echo 2.5 > /etc/cfgver
echo 02A05.0 > /etc/fwver
echo A > /etc/hwver
echo SN0001 > /etc/serial
mkdir -p /var/info
echo DEVICE1 > /var/info/device_name
mkdir -p /config
rm -f /config/cfg.cid /config/logic.st /config/references.extref /config/dnp3.xml
if [ -n "$cid" ]; then
    cp "$cid" /config/cfg.cid
    base=${cid%.*}
    if [ -f "$base.st" ]; then cp "$base.st" /config/logic.st; fi
    if [ -f "$base.extref" ]; then cp "$base.extref" /config/references.extref; fi
    if [ -f "$base.xml" ]; then cp "$base.xml" /config/dnp3.xml; fi
else
    cat > /config/cfg.cid <<'EOF'
<?xml version="1.0" encoding="utf-8"?>
<SCL xmlns="http://www.iec.ch/61850/2003/SCL" version="2007" revision="B">
  <Header id="placeholder" />
</SCL>
EOF
fi
chmod 644 /config/*
echo OK > /tmp/config_status
mkdir -p /var/log/events
printf '%s\n' '02/01/2024,08:00:00.000;LS01' '02/01/2024,08:00:05.250;LC01;cfg' > /var/log/events/events.log.1
printf '%s\n' "$(date '+%d/%m/%Y,%H:%M:%S').000;LS01" "$(date '+%d/%m/%Y,%H:%M:%S').500;LA01;adm" > /var/log/events/events.log
chmod 755 /var/log/events
chmod 644 /var/log/events/*
mkdir -p /etc/raddb
echo '127.0.0.1 secret 1' > /etc/raddb/server
mkdir -p /etc/lighttpd
while IFS=: read -r user password; do
    echo "$user:Password protected area:$(printf '%s' "$user:Password protected area:$password" | md5sum | cut -d' ' -f1)"
done < "$here/accounts" > /etc/lighttpd/lighttpd.user

# The serial line: a pseudo-terminal whose far end is the device's serial console; a running one is replaced.
pidfile=/run/standin-device-serial.pid
if [ -f "$pidfile" ] && kill -0 "$(cat "$pidfile")" 2> /dev/null; then
    kill "$(cat "$pidfile")"
    for _ in $(seq 50); do
        if ! kill -0 "$(cat "$pidfile")" 2> /dev/null; then break; fi
        sleep 0.1
    done
fi
setsid socat PTY,link=/dev/standin-device-serial,raw,echo=0 EXEC:/bin/serialconsole < /dev/null > /dev/null 2>&1 &
echo $! > "$pidfile"

# sshd on 127.0.0.1:22 only, with a config of its own; a running one reloads it.
mkdir -p /run/sshd
ssh-keygen -A > /dev/null
install -m 644 "$here/sshd_config" /etc/ssh/sshd_config_standin_device
/usr/sbin/sshd -t -f /etc/ssh/sshd_config_standin_device
pidfile=/run/sshd-standin-device.pid
if [ -f "$pidfile" ] && kill -0 "$(cat "$pidfile")" 2> /dev/null; then
    kill -HUP "$(cat "$pidfile")"
else
    /usr/sbin/sshd -f /etc/ssh/sshd_config_standin_device
fi
for _ in $(seq 50); do
    if (exec 3<> /dev/tcp/127.0.0.1/22) 2> /dev/null && [ -e /dev/standin-device-serial ]; then
        exit 0
    fi
    sleep 0.2
done
echo "setup.sh: sshd does not answer on 127.0.0.1:22, or the serial line is missing" >&2
exit 1
