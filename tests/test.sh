#!/bin/bash
# The page on the running host (make test): tests/test.sh DB URL
DB=$1 URL=$2 P=$(mktemp) pass=0 failed=0
check() { if [ "$2" = "$3" ]; then pass=$((pass + 1)); else failed=$((failed + 1)); echo "FAIL: $1: got '$2', want '$3'"; fi; }
field() { sed -n "s/.*name=\"$1\"[^>]*value=\"\([^\"]*\)\".*/\1/p" $P; }
list() { sed -n "/id=\"$1\"/,/<\/select>/s/.*<option[^>]*>\(.*\)<\/option>.*/\1/p" $P | paste -sd'|'; }
counts() { for i in 0 1 2 3 4; do sed -n "s/.*id=\"lbSL$i\">\([^<]*\)<.*/\1/p" $P; done | paste -sd' '; }
post() {
    curl -s -o $P -w '%{http_code}' "$URL?user_id=1" --data-urlencode "__VIEWSTATE=$(field __VIEWSTATE)" \
        --data-urlencode "__EVENTVALIDATION=$(field __EVENTVALIDATION)" -d "hdId=$(field hdId)" -d cboPhongThi=${ROOM:-1} "$@"
}
sqlite3 "$DB" "INSERT INTO account (id,HoDem,Ten) VALUES (1,'Vũ','A'),(2,'Vũ','B'),(3,'Vũ','C'),(4,'Vũ','D'),(5,'Vũ','E'),(6,'Vũ','G');
INSERT INTO tblCauTrucDeThi VALUES (1, 45);
INSERT INTO tblPhongThi VALUES (1,'P.101',1,0,1),(2,'P.102',1,1,1),(3,'P.103',2,0,1);
INSERT INTO tblDSDuThi (ID,IDPhongThi,NguoiDung,TrangThai,T_BatDau) VALUES (1,1,1,0,0),(2,1,2,1,0),(3,1,3,2,0),(4,1,4,3,0),(5,1,5,4,0),(6,3,6,1,0);"

# Opening the page: the proctor's unlocked rooms after room 0; a quote in user_id does no harm.
curl -s -o $P "$URL?user_id=1"
check "rooms" "$(list cboPhongThi)" "[Chọn ph&#242;ng thi]|P.101"
check "user_id with a quote" "$(curl -s "$URL?user_id=1%27" | grep -c 'Chọn ph')" 1

# Choosing a room: room 0 shows nothing; a room shows its candidates by status (one in the exam has no end).
check "choose nothing" "$(ROOM=0 post -d __EVENTTARGET=cboPhongThi) $(counts)" "200 (0) (0) (0) (0) (0)"
check "choose room 1" "$(post -d __EVENTTARGET=cboPhongThi) $(counts)" "200 (1) (1) (1) (1) (1)"
check "windows" "$(for i in 0 1 2 3 4; do list lstDuThi$i; done | paste -sd'|')" "1. Vũ A|1. Vũ B|1. Vũ C|1. Vũ D|1. Vũ E"

# Cập nhật: only the logged-in are let in, the unfinished sent back; what is not a number is dropped.
check "update" "$(post -d btnCapNhat=1 -d hdIdChoPhepThi=2,1,x -d hdIdHuyBoThi=4,5,abc) $(counts)" "200 (2) (0) (2) (0) (1)"
check "statuses" "$(sqlite3 "$DB" 'SELECT group_concat(TrangThai) FROM tblDSDuThi')" "0,2,2,0,4,1"
check "update nothing" "$(post -d btnCapNhat=1 -d hdIdChoPhepThi=x) $(counts)" "200 (2) (0) (2) (0) (1)"

# Thoát goes to the site's root.
check "exit" "$(post -d btnThoat=1 -w '%{http_code} %{redirect_url}')" "302 http://127.0.0.1:8080/"
rm -f $P
echo "$pass passed, $failed failed"
[ $failed = 0 ]
