#!/bin/bash
# Builds the portal and serves web/ on http://127.0.0.1:${PORT:-8080}/ through nginx and
# fastcgi-mono-server4; stays in the foreground and stops both on exit.
#   PORT         listening port (8080)
#   TI_DB        SQLite file of the Traffic Inspector server stand-in (web/App_Data/ti.db)
#   TI_HTPASSWD  password file of the Login page /_auinfo.aspx (web/App_Data/htpasswd)
set -e
cd "$(dirname "$0")"
PORT=${PORT:-8080}
export TI_DB=${TI_DB:-$PWD/web/App_Data/ti.db}
TI_HTPASSWD=${TI_HTPASSWD:-$PWD/web/App_Data/htpasswd}
[ -e "$TI_HTPASSWD" ] || touch "$TI_HTPASSWD"

dotnet build TIPortal.csproj -nologo -v q

# the portal builds file paths from the lower-cased physical path: serve from a lower-case one
RUN=/tmp/tiportal-$PORT
rm -rf "$RUN"; mkdir -p "$RUN/tmp"
ln -s "$PWD/web" "$RUN/web"
cat > "$RUN/nginx.conf" <<CONF
daemon off;
user $(id -un) $(id -gn);
worker_processes 1;
pid $RUN/nginx.pid;
error_log $RUN/error.log;
events { worker_connections 256; }
http {
    include /etc/nginx/mime.types;
    access_log off;
    client_body_temp_path $RUN/tmp/body;
    fastcgi_temp_path $RUN/tmp/fastcgi;
    proxy_temp_path $RUN/tmp/proxy;
    uwsgi_temp_path $RUN/tmp/uwsgi;
    scgi_temp_path $RUN/tmp/scgi;
    server {
        listen 127.0.0.1:$PORT;
        root $RUN/web;
        index Default.aspx;
        location ~* ^/(bin|app_data)(/|\$) { deny all; }
        location ~* \.(aspx|axd|ashx|asmx|ascx|master|config|cs)\$ {
            include /etc/nginx/fastcgi_params;
            fastcgi_param PATH_INFO "";
            fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
            fastcgi_pass unix:$RUN/fcgi.sock;
        }
        location = /_auinfo.aspx {
            auth_basic "Traffic Inspector";
            auth_basic_user_file $TI_HTPASSWD;
            include /etc/nginx/fastcgi_params;
            fastcgi_param PATH_INFO "";
            fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
            fastcgi_pass unix:$RUN/fcgi.sock;
        }
    }
}
CONF

trap 'kill $FCGI $NGINX 2>/dev/null; wait' EXIT
trap 'exit 0' INT TERM
fastcgi-mono-server4 --applications=/:"$RUN/web" --socket=unix --filename="$RUN/fcgi.sock" &
FCGI=$!
nginx -c "$RUN/nginx.conf" &
NGINX=$!
echo "Traffic Inspector portal on http://127.0.0.1:$PORT/"
wait
