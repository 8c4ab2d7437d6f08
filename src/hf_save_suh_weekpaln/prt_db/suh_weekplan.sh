#!/bin/sh
# Writes the HWPML template pieces of the weekly plan, suh_w_pfdb_<piece>, into $1/<folder>/ for the six
# layouts (folder, subject count, subject cell width in pt): three fixed columns, then the subjects.
p() { printf '<P ParaShape="%s" Style="0"><TEXT CharShape="%s"><CHAR>%s</CHAR></TEXT></P>' "$1" "$2" "$3"; }
# c COL ROW COLSPAN ROWSPAN WIDTH HEIGHT PARAGRAPHS
c() { printf '<CELL ColAddr="%s" RowAddr="%s" ColSpan="%s" RowSpan="%s" Width="%s" Height="%s"><PARALIST>%s</PARALIST></CELL>' "$@"; }
out=$1 fonts=
for i in 1 2 3 4 5; do fonts="$fonts<FONT Id=\"$((i - 1))\" Name=\"レ폰트$i\"/>"; done
for l in "12 5 127" "12c 6 102" "34 9 70" "34c 10 64" "56 10 64" "56c 11 57"; do
	set -- $l
	d=$out/$1 w=${3}00 n=$(($2 + 3)) heads= cells= totals=
	mkdir -p "$d"
	i=3
	for s in 1b 2c 3d 4e 5f 6g 7h 8i 9j ak bl; do
		[ $i -lt $n ] || break
		heads=$heads$(c $i 2 1 1 $w 1000 "$(p 5 8 レ교과${s%?})")
		cells=$cells$(c $i レ로에 1 1 $w レ높 レa${s%?})
		totals=$totals$(c $i レ로에 1 1 $w レ높 "$(p 5 8 レ${s#?})")
		i=$((i + 1))
	done
	printf '%s' "<?xml version=\"1.0\" encoding=\"UTF-8\"?><HWPML><HEAD><MAPPINGTABLE><FACENAMELIST><FONTFACE>$fonts</FONTFACE></FACENAMELIST><BORDERFILLLIST><BORDERFILL Id=\"11\"><FILLBRUSH><WINDOWBRUSH FaceColor=\"レ배경색1\"/></FILLBRUSH></BORDERFILL><BORDERFILL Id=\"24\"><FILLBRUSH><WINDOWBRUSH FaceColor=\"レ배경색2\"/></FILLBRUSH></BORDERFILL></BORDERFILLLIST><CHARSHAPELIST><CHARSHAPE Id=\"2\" Height=\"1000\"><FONTID Hangul=\"0\"/></CHARSHAPE><CHARSHAPE Id=\"8\" Height=\"600\"><FONTID Hangul=\"2\"/></CHARSHAPE></CHARSHAPELIST><PARASHAPELIST><PARASHAPE Id=\"1\"/><PARASHAPE Id=\"5\"/></PARASHAPELIST></MAPPINGTABLE></HEAD><BODY><SECTION Id=\"0\"><P ParaShape=\"1\" Style=\"0\"><TEXT CharShape=\"2\">" > "$d/suh_w_pfdb_1pre"
	t=$(($2 * $w + 10000))
	printf '%s' "<TABLE BorderFill=\"24\" RowCount=\"レ로카운트\" ColCount=\"$n\"><CELLZONELIST Count=\"レ셀존카운트\">レ셀존굵은선</CELLZONELIST><ROW>$(c 0 0 $n 1 $t 1500 "$(p 1 2 レ교과지도계획)")</ROW><ROW>$(c 0 1 $n 1 $t 1000 "$(p 5 8 'レ학교 レ학년')")</ROW><ROW>$(c 0 2 1 1 2500 1000 "$(p 5 8 월)")$(c 1 2 1 1 2500 1000 "$(p 5 8 주)")$(c 2 2 1 1 5000 1000 "$(p 5 8 기간)")$heads</ROW>" > "$d/suh_w_pfdb_2tablehead"
	m=$(c 0 レ로에 1 レ로스팬월 2500 レ높 "$(p 5 8 월)")
	printf '%s' "$m" > "$d/suh_w_pfdb_cellmoon"
	printf '%s' "<ROW>$m$(c 1 レ로에 1 1 2500 レ높 "$(p 5 8 주)")$(c 2 レ로에 1 1 5000 レ높 "$(p 5 8 g1~g2)")$cells</ROW>" | tee "$d/suh_w_pfdb_3row1" > "$d/suh_w_pfdb_3row2"
	printf '%s' "<ROW>$(c 0 レ로에 3 1 10000 レ높 "$(p 5 8 월)")$totals</ROW>" > "$d/suh_w_pfdb_3row3"
	printf '%s' "</TABLE><CHAR/></TEXT></P></SECTION></BODY></HWPML>" > "$d/suh_w_pfdb_5tail"
done
