# Builds the stand-ins (stubs/) into src/bin/ and serves src/ with nginx in front of
# fastcgi-mono-server4 on 127.0.0.1; see README.md.
SHELL = /bin/bash
PORT ?= 8080
FCGI ?= 9080
DATA ?= $(CURDIR)/data
RUN = $(CURDIR)/run/$(PORT)
TEST_DATA = $(CURDIR)/run/testdata
TEST_SITE = PORT=8091 FCGI=9091 DATA=$(TEST_DATA)

all: src/bin/BRADETO.Titan.Interop.dll src/bin/Telerik.Web.UI.dll

src/bin/BRADETO.Titan.Interop.dll: $(wildcard stubs/BRADETO.Titan.Interop/*.cs)
	mkdir -p src/bin
	mcs -target:library -out:$@ -r:System.Web.dll -r:System.Configuration.dll -r:System.IO.Compression.dll -r:System.IO.Compression.FileSystem.dll $^

src/bin/Telerik.Web.UI.dll: $(wildcard stubs/Telerik.Web.UI/*.cs)
	mkdir -p src/bin
	mcs -target:library -out:$@ -r:System.Web.dll $^

run: all
	mkdir -p $(RUN) $(DATA)
	sed -e 's|@RUN@|$(RUN)|g; s|@SRC@|$(CURDIR)/src|g; s|@PORT@|$(PORT)|g; s|@FCGI@|$(FCGI)|g' nginx.conf > $(RUN)/nginx.conf
	BRADETO_DATA=$(DATA) setsid fastcgi-mono-server4 /applications=/:$(CURDIR)/src /socket=tcp:127.0.0.1:$(FCGI) > $(RUN)/mono.log 2>&1 & echo $$! > $(RUN)/mono.pid
	nginx -c $(RUN)/nginx.conf -p $(RUN)
	for i in {1..30}; do (exec 3<>/dev/tcp/127.0.0.1/$(FCGI)) 2>/dev/null && break; sleep 1; done
	@echo "The site is at http://127.0.0.1:$(PORT)/ ; make stop ends it."

stop:
	-nginx -c $(RUN)/nginx.conf -p $(RUN) -s stop
	-kill -- -$$(cat $(RUN)/mono.pid)

test: all
	rm -rf $(TEST_DATA)
	$(MAKE) --no-print-directory run $(TEST_SITE)
	BRADETO_DATA=$(TEST_DATA) SITE=http://127.0.0.1:8091/ dotnet test tests; \
	status=$$?; $(MAKE) --no-print-directory stop $(TEST_SITE); exit $$status

.PHONY: all run stop test
