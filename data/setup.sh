#!/usr/bin/env bash
# Builds the CalriTix data root from the files in data/. Makes only what is absent, so it can run
# before every start and every test run. Needs sqlite3 and iconv; python3 for the .docx/.png files.
#
#   root = ${SYSAVEL_ROOT:-/usr/share/SysavelDB}   (ClsDB.GetSysavelRoot(): CommonApplicationData +
#                                                    \SysavelDB, which is /usr/share under Mono)
#   root/SysavelJH/Configure.sdf                     configure.sql
#   root/SysavelJH/TEMP/BACK                         GetSettings("TempFolder") + \BACK
#   root/SysavelJH/<K>/Repository.sdf                repository.sql + seed_<k>.sql + seed_gridtbl.sql
#   root/SysavelJH/<K>/Current/Repository.sdf        copy of the above (what DbMarge makes of it)
#   root/SysavelJH/<K>/<UserID>/Repository.sdf       copy of the above (DbMargeCurennt needs it)
#   root/SysavelJH/<K>/<UserID>/names|templates      the user's parts (CopyWordPing reads them)
#   root/SysavelJH/<K>/{question,print}_category.xml, print_directory.xml
#   root/SysavelJH/<K>/names|templates/*.docx        files of the seeded names/templates rows
#   root/SysavelJH/<K>/templates/問題.docx            the question template (GetTemplatePath)
#   root/<Gakkou>/Settei.txt, Users.txt              Shift_JIS (GetSettei / SetSettei)
#   <NetworkPath>/SysavelDB/<Gakkou>/<K>/<K>_問題|_プリント|_画像集     (GetPathNameNew, myflg false)
#   <UserPath>/SysavelDB/<UserID>/<K>/<K>_問題|_プリント|_画像集/MyData, <K>_マイプリント/マイプリント/..
#                                                    (GetPathNameNew, myflg true)
# with UserPath = root/DATA and NetworkPath = root/NETWORK (data/Settei.txt).
set -euo pipefail

DATA="$(cd "$(dirname "${BASH_SOURCE[0]}")" && pwd)"
ROOT="${SYSAVEL_ROOT:-/usr/share/SysavelDB}"
ROOT="${ROOT%/}"
JH="$ROOT/SysavelJH"
SUBJECTS="MATH SCIENCE"

for tool in sqlite3 iconv; do
    command -v "$tool" >/dev/null || { echo "setup.sh: $tool is needed (apt-get install $tool)" >&2; exit 1; }
done
HAVE_PY=1
command -v python3 >/dev/null || { HAVE_PY=0; echo "setup.sh: no python3, the .docx/.png files are left out" >&2; }

# build_db TARGET KYOKA SQLFILE... : runs the files into a new database (through a temporary file, so
# an interrupted run leaves no half-built database behind). KYOKA fills the TEMP table env that
# repository.sql reads ("" for Configure.sdf).
build_db() {
    local target="$1" kyoka="$2"; shift 2
    [ -e "$target" ] && return 0
    local tmp="$target.tmp"
    rm -f "$tmp"
    {
        echo "BEGIN;"
        [ -n "$kyoka" ] && echo "CREATE TEMP TABLE env (kyoka text); INSERT INTO env VALUES ('$kyoka');"
        for f in "$@"; do cat "$f"; echo; done
        echo "COMMIT;"
    } | sqlite3 -bail "$tmp"
    mv "$tmp" "$target"
    echo "setup.sh: made $target"
}

copy_if_absent() {   # SRC DST
    [ -e "$2" ] || { cp "$1" "$2"; echo "setup.sh: made $2"; }
}

# GetSaveFolder: "102..." -> 00000, else <id[0..3]>/<id[3..5]>000.
save_folder() {
    local id="$1"
    if [ "${id:0:3}" = "102" ]; then echo "00000"; else echo "${id:0:3}/${id:3:2}000"; fi
}

# A 1x1 white PNG (page previews: <id>-Que-0.png, <id>-Prn-0.png, <names>-0.png).
make_png() {
    [ -e "$1" ] && return 0
    printf '%s' 'iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAIAAACQd1PeAAAADElEQVR4nGP4//8/AAX+Av4N70a4AAAAAElFTkSuQmCC' \
        | base64 -d > "$1"
}

# A minimal .docx (one paragraph per argument after the file name).
make_docx() {
    [ -e "$1" ] && return 0
    [ "$HAVE_PY" = 1 ] || return 0
    python3 - "$@" <<'PY'
import sys, zipfile
from xml.sax.saxutils import escape
out, paras = sys.argv[1], sys.argv[2:]
W = "http://schemas.openxmlformats.org/wordprocessingml/2006/main"
body = "".join('<w:p><w:r><w:t xml:space="preserve">%s</w:t></w:r></w:p>' % escape(p) for p in paras)
parts = {
    "[Content_Types].xml":
        '<?xml version="1.0" encoding="UTF-8" standalone="yes"?>'
        '<Types xmlns="http://schemas.openxmlformats.org/package/2006/content-types">'
        '<Default Extension="rels" ContentType="application/vnd.openxmlformats-package.relationships+xml"/>'
        '<Default Extension="xml" ContentType="application/xml"/>'
        '<Override PartName="/word/document.xml" ContentType="application/vnd.openxmlformats-officedocument.wordprocessingml.document.main+xml"/>'
        '</Types>',
    "_rels/.rels":
        '<?xml version="1.0" encoding="UTF-8" standalone="yes"?>'
        '<Relationships xmlns="http://schemas.openxmlformats.org/package/2006/relationships">'
        '<Relationship Id="rId1" Type="http://schemas.openxmlformats.org/officeDocument/2006/relationships/officeDocument" Target="word/document.xml"/>'
        '</Relationships>',
    "word/document.xml":
        '<?xml version="1.0" encoding="UTF-8" standalone="yes"?>'
        '<w:document xmlns:w="%s"><w:body>%s<w:sectPr/></w:body></w:document>' % (W, body),
}
with zipfile.ZipFile(out + ".tmp", "w", zipfile.ZIP_DEFLATED) as z:
    for name, text in parts.items():
        z.writestr(name, text.encode("utf-8"))
import os
os.replace(out + ".tmp", out)
PY
}

# A question part as Word's flat XML (what WordOpenXML gives and InsertXML takes back).
make_part_xml() {   # FILE TEXT
    [ -e "$1" ] && return 0
    cat > "$1" <<EOF
<?xml version="1.0" standalone="yes"?>
<?mso-application progid="Word.Document"?>
<pkg:package xmlns:pkg="http://schemas.microsoft.com/office/2006/xmlPackage">
  <pkg:part pkg:name="/_rels/.rels" pkg:contentType="application/vnd.openxmlformats-package.relationships+xml">
    <pkg:xmlData>
      <Relationships xmlns="http://schemas.openxmlformats.org/package/2006/relationships">
        <Relationship Id="rId1" Type="http://schemas.openxmlformats.org/officeDocument/2006/relationships/officeDocument" Target="word/document.xml"/>
      </Relationships>
    </pkg:xmlData>
  </pkg:part>
  <pkg:part pkg:name="/word/document.xml" pkg:contentType="application/vnd.openxmlformats-officedocument.wordprocessingml.document.main+xml">
    <pkg:xmlData>
      <w:document xmlns:w="http://schemas.openxmlformats.org/wordprocessingml/2006/main">
        <w:body>
          <w:p><w:r><w:t>$2</w:t></w:r></w:p>
          <w:sectPr/>
        </w:body>
      </w:document>
    </pkg:xmlData>
  </pkg:part>
</pkg:package>
EOF
}

# --- Configure.sdf, TEMP -------------------------------------------------------------------------
mkdir -p "$JH/TEMP/BACK"
build_db "$JH/Configure.sdf" "" "$DATA/configure.sql"

GAKKOU="$(sqlite3 "$JH/Configure.sdf" "SELECT value FROM settings WHERE name = 'CurrentGakkou'")"
setting() { sed -n "s/^$1＝//p" "$DATA/Settei.txt" | sed "s|{root}|$ROOT|g"; }
USERID="$(setting UserID)"
USERPATH="$(setting UserPath)"
NETPATH="$(setting NetworkPath)"
[ -n "$GAKKOU" ] && [ -n "$USERID" ] || { echo "setup.sh: no school id or user id" >&2; exit 1; }

# --- the school folder: Settei.txt, Users.txt (Shift_JIS) -----------------------------------------
mkdir -p "$ROOT/$GAKKOU"
for f in Settei.txt Users.txt; do
    if [ ! -e "$ROOT/$GAKKOU/$f" ]; then
        sed "s|{root}|$ROOT|g" "$DATA/$f" | iconv -f UTF-8 -t SHIFT_JIS > "$ROOT/$GAKKOU/$f.tmp"
        mv "$ROOT/$GAKKOU/$f.tmp" "$ROOT/$GAKKOU/$f"
        echo "setup.sh: made $ROOT/$GAKKOU/$f"
    fi
done
# SetSettei copies both files to <NetworkPath>\SysavelDB\<Gakkou>\ (the folder must exist).
mkdir -p "$NETPATH/SysavelDB/$GAKKOU"

# --- per subject ---------------------------------------------------------------------------------
for K in $SUBJECTS; do
    k="$(echo "$K" | tr 'A-Z' 'a-z')"
    KD="$JH/$K"
    mkdir -p "$KD/Current" "$KD/names" "$KD/templates" "$KD/$USERID/names" "$KD/$USERID/templates"

    build_db "$KD/Repository.sdf" "$K" "$DATA/repository.sql" "$DATA/seed_$k.sql" "$DATA/seed_gridtbl.sql"
    copy_if_absent "$KD/Repository.sdf" "$KD/Current/Repository.sdf"
    copy_if_absent "$KD/Repository.sdf" "$KD/$USERID/Repository.sdf"

    copy_if_absent "$DATA/$K/question_category.xml" "$KD/question_category.xml"
    copy_if_absent "$DATA/$K/print_category.xml"    "$KD/print_category.xml"
    copy_if_absent "$DATA/print_directory.xml"      "$KD/print_directory.xml"

    # Files of the names/templates rows ('{root}\SysavelJH\<K>\names\<title>.docx'); a names part
    # has its preview <title>-0.png beside it.
    while IFS='|' read -r title; do
        make_docx "$KD/names/$title.docx" "$title"
        make_png  "$KD/names/$title-0.png"
    done < <(sqlite3 "$KD/Repository.sdf" "SELECT title FROM names WHERE path <> '' ORDER BY id")
    while IFS='|' read -r title; do
        make_docx "$KD/templates/$title.docx" "$title"
    done < <(sqlite3 "$KD/Repository.sdf" "SELECT title FROM templates ORDER BY id")
    # The empty document a question opened in Word starts from (Form_QuestionMentenance.GetTemplatePath).
    make_docx "$KD/templates/問題.docx"

    # School (network) folders: provided questions/prints live in <id block>\<nn>000 below them.
    # MyData beside them: Form_Settings' Taihishori/Fukyushori copy GetPathNameNew(.., false)\MyData.
    NK="$NETPATH/SysavelDB/$GAKKOU/$K"
    mkdir -p "$NK/${K}_問題/MyData" "$NK/${K}_プリント/MyData" "$NK/${K}_画像集"

    # User folders: own questions/prints (ids 102xxxxx -> MyData\00000), images, my prints under
    # <K>_マイプリント\マイプリント\<folder of print_directory.xml>.
    UK="$USERPATH/SysavelDB/$USERID/$K"
    mkdir -p "$UK/${K}_問題/MyData/00000" "$UK/${K}_プリント/MyData/00000" "$UK/${K}_画像集/MyData" \
             "$UK/${K}_マイプリント/マイプリント"
    while IFS= read -r folder; do
        mkdir -p "$UK/${K}_マイプリント/マイプリント/$folder"
    done < <(sed -n 's/.*<TreeNode [^>]*Text="\([^"]*\)".*/\1/p' "$KD/print_directory.xml")

    # Provided questions: <id>-Que.xml, (SCIENCE) <id>-Col.xml, <id>-Ans.xml, preview <id>-Que-0.png.
    if [ "$K" = "SCIENCE" ]; then parts="Que Col Ans"; else parts="Que Ans"; fi
    while IFS='|' read -r id title; do
        dir="$NK/${K}_問題/$(save_folder "$id")"
        mkdir -p "$dir"
        for p in $parts; do
            make_part_xml "$dir/$id-$p.xml" "$title（$p）"
        done
        make_png "$dir/$id-Que-0.png"
    done < <(sqlite3 "$KD/Repository.sdf" "SELECT id, title FROM questions WHERE my_flg = '収録データ' ORDER BY id")

    # Provided prints: <id>.docx and the page preview <id>-Prn-0.png (Form_PrintMentenance.PrintPreView).
    while IFS='|' read -r id title; do
        dir="$NK/${K}_プリント/$(save_folder "$id")"
        mkdir -p "$dir"
        make_docx "$dir/$id.docx" "$title"
        make_png  "$dir/$id-Prn-0.png"
    done < <(sqlite3 "$KD/Repository.sdf" "SELECT id, title FROM prints WHERE my_flg = '収録データ' ORDER BY id")
done
