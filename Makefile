SITE = src/BravaDex
DB = $(SITE)/App_Data/BravaDex.db
URL = http://127.0.0.1:8080/DieuHanhThi.aspx
# Starts the Mono host behind nginx (pids $$f, $$n) and waits for the site's first compile.
SERVE = fastcgi-mono-server4 /applications=/:$(CURDIR)/$(SITE) /socket=tcp:127.0.0.1:9000 & f=$$!; \
	nginx -p /tmp/ -e stderr -c $(CURDIR)/nginx.conf & n=$$!; \
	for i in $$(seq 120); do curl -sf -o /dev/null $(URL) && break; sleep 1; done;

build: $(SITE)/bin/DevExpress.Web.ASPxEditors.dll $(SITE)/bin/SqlServer.dll

$(SITE)/bin/%.dll: stubs/%.cs
	mkdir -p $(SITE)/bin
	mcs -t:library -r:System.Web -r:System.Data -r:Mono.Data.Sqlite -out:$@ $<

$(DB):
	sqlite3 $@ < $(SITE)/App_Data/schema.sql

test: build
	rm -f $(DB); $(MAKE) $(DB)
	$(SERVE) bash tests/test.sh $(DB) $(URL); r=$$?; kill $$f $$n; exit $$r

run: build $(DB)
	$(SERVE) echo "Serving $(URL)?user_id=N"; trap 'kill $$f $$n' EXIT; wait
