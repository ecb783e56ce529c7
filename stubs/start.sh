#!/bin/bash
# Stand-in for the SharePoint site's web server (IIS can't be had): Mono's System.Web in fastcgi-mono-server4,
# behind nginx (its configuration is written below), both on 127.0.0.1. Serves src/ as the site's root on
# http://127.0.0.1:$PORT (8080 by default); the SharePoint stand-in reads $SP_SITE_FILE (the sample site by default).
cd "$(dirname "$0")/.."
export SP_SITE_FILE=${SP_SITE_FILE:-$PWD/stubs/site.xml}
PORT=${PORT:-8080}
conf=/tmp/approve-site-$PORT.conf
cat > $conf <<CONF
daemon off;
pid $conf.pid;
error_log stderr;
events {}
http {
    access_log off;
    server {
        listen 127.0.0.1:$PORT;
        root $PWD/src;
        location / {
            include /etc/nginx/fastcgi_params;
            fastcgi_pass 127.0.0.1:$((PORT + 1));
            fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
            fastcgi_param PATH_INFO "";
        }
    }
}
CONF
fastcgi-mono-server4 /applications=/:$PWD/src /socket=tcp:127.0.0.1:$((PORT + 1)) &
trap "kill $!" EXIT
nginx -c $conf
