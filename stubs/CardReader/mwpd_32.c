/* Stands in for mwpd_32.dll, the vendor library of the X3-U110LM contactless (Mifare One) member-card
 * reader that dotNetPOS.Libraries.Devices.X3_U110LM_M1 calls; Mono reaches it through the <dllmap> in
 * dotNetPOS.Libraries.dll.config. It gives the seven calls that class makes (ic_init, ic_exit, dv_beep,
 * rf_card, rf_authentication_key, rf_read, rf_write) on a card held in a file: 64 blocks of 16 bytes,
 * block 0 the serial number, the last block of each 4-block sector its trailer (key A, access bits,
 * key B). The file is $MWPD_32_CARD, else "mwpd_32.card" in the working directory; no file means no card
 * on the reader, and an empty file is a blank card (keys FF..FF) that is filled in at first touch.
 * Build: gcc -shared -fPIC -O2 -o libmwpd_32.so mwpd_32.c */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <time.h>
#include <unistd.h>

#define BLOCKS 64
static int authed[4] = { -1, -1, -1, -1 }; /* sector authenticated on each port's handle */
static unsigned char card[BLOCKS][16];

static const char *card_path(void)
{
    const char *p = getenv("MWPD_32_CARD");
    return p && *p ? p : "mwpd_32.card";
}

static int port_of(int icdev) { return icdev >= 100 && icdev < 104 ? icdev - 100 : -1; }

/* Loads the card on the reader into card[]; -1 when none lies there. */
static int load(void)
{
    FILE *f = fopen(card_path(), "r+b");
    size_t n;
    int s;
    if (!f)
        return -1;
    n = fread(card, 1, sizeof card, f);
    if (n < sizeof card) { /* a blank card: serial number, zeroed data, transport keys */
        unsigned int uid = (unsigned int)time(NULL) ^ ((unsigned int)getpid() << 16);
        memset(card, 0, sizeof card);
        memcpy(card[0], &uid, 4);
        card[0][4] = card[0][0] ^ card[0][1] ^ card[0][2] ^ card[0][3];
        for (s = 0; s < BLOCKS / 4; s++) {
            memset(card[s * 4 + 3], 0xFF, 16);
            memcpy(card[s * 4 + 3] + 6, "\xFF\x07\x80\x69", 4);
        }
        fseek(f, 0, SEEK_SET);
        fwrite(card, 1, sizeof card, f);
    }
    fclose(f);
    return 0;
}

static int store(int block)
{
    FILE *f = fopen(card_path(), "r+b");
    if (!f)
        return -1;
    fseek(f, block * 16L, SEEK_SET);
    fwrite(card[block], 1, 16, f);
    fclose(f);
    return 0;
}

int ic_init(short port)
{
    if (port < 0 || port > 3)
        return -1;
    authed[port] = -1;
    return 100 + port;
}

short ic_exit(int icdev)
{
    int p = port_of(icdev);
    if (p < 0)
        return -1;
    authed[p] = -1;
    return 0;
}

short dv_beep(int icdev, short time) { (void)time; return port_of(icdev) < 0 ? -1 : 0; }

short rf_card(int icdev, short mode, unsigned char *snr, unsigned char *snrlen)
{
    (void)mode;
    if (port_of(icdev) < 0 || load() < 0)
        return 1; /* no card in the field */
    memcpy(snr, card[0], 4);
    if (snrlen)
        snrlen[0] = 4;
    return 0;
}

/* mode 0..3: key A, 4..7: key B of the sector holding blocknr. */
short rf_authentication_key(int icdev, short mode, short blocknr, unsigned char *key)
{
    int p = port_of(icdev), s = blocknr / 4;
    if (p < 0 || blocknr < 0 || blocknr >= BLOCKS || load() < 0)
        return 1;
    authed[p] = memcmp(card[s * 4 + 3] + (mode < 4 ? 0 : 10), key, 6) == 0 ? s : -1;
    return authed[p] == s ? 0 : 2;
}

short rf_read(int icdev, short blocknr, unsigned char *data)
{
    int p = port_of(icdev);
    if (p < 0 || blocknr < 0 || blocknr >= BLOCKS || authed[p] != blocknr / 4 || load() < 0)
        return 1;
    memcpy(data, card[blocknr], 16);
    if (blocknr % 4 == 3)
        memset(data, 0, 6); /* key A never reads back */
    return 0;
}

short rf_write(int icdev, short blocknr, unsigned char *data)
{
    int p = port_of(icdev);
    if (p < 0 || blocknr <= 0 || blocknr >= BLOCKS || authed[p] != blocknr / 4 || load() < 0)
        return 1;
    memcpy(card[blocknr], data, 16);
    return store(blocknr);
}
