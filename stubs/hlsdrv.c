/*
 * Stand-in for the HLSB boards and their vendor driver library, which cannot be had here. It is
 * built with gcc into libhlsdrv.so next to the program and holds only the calls the program makes.
 *
 * Each family (Hls*, NFS_Hls*, PCI_Hls*, PCIE_Hls*, PCI2_Hls*) finds one simulated board. A board
 * holds 4096 bytes of word memory, read and written at byte addresses; PCI2's second chip starts
 * at byte 2048. A reset, and a fresh open, loads the chip's reset state: memory 0, BCR 0013h and
 * the chip code in CCR. Interrupt counters and status are kept per chip and cleared by the Clear
 * calls; nothing here raises an interrupt. Calls return 1 on success and 0 on failure, and
 * GetLastError gives the last error set.
 */
#include <string.h>

#define STUB_VERSION 0x0100u
#define MEM_BYTES 4096u
#define BCR 0x58Eu
#define CCR 0x590u

enum { ERR_NONE, ERR_NO_BOARD, ERR_HANDLE, ERR_ADDRESS, ERR_CHIP };
enum { USB, NFS, PCI, PCIE, PCI2 };

typedef struct {
    unsigned char id;
    int chips;
    int open;
    unsigned short auto_trans;
    unsigned short mem[MEM_BYTES / 2];
    unsigned short int_count[2][2]; /* [chip][interrupt 0 or 1] */
    unsigned short int_status[2][2];
} board;

static board boards[] = { [USB] = { 1, 1 }, [NFS] = { 2, 1 }, [PCI] = { 3, 1 },
                          [PCIE] = { 4, 1 }, [PCI2] = { 5, 2 } };
static unsigned int last_error;

static int fail(unsigned int err)
{
    last_error = err;
    return 0;
}

static board *get(void *h)
{
    for (unsigned i = 0; i < sizeof boards / sizeof boards[0]; i++)
        if (h == &boards[i] && boards[i].open)
            return &boards[i];
    fail(ERR_HANDLE);
    return NULL;
}

/* Chip 1 is index 0; PCI2's chip 2 is index 1. */
static int chip_index(board *b, int chip_no)
{
    if (chip_no < 1 || chip_no > b->chips) {
        fail(ERR_CHIP);
        return -1;
    }
    return chip_no - 1;
}

static void reset_chip(board *b, int chip)
{
    unsigned per_chip = MEM_BYTES / 2 / b->chips;
    unsigned short *m = b->mem + chip * per_chip;
    memset(m, 0, per_chip * sizeof *m);
    m[BCR / 2] = 0x0013;
    m[CCR / 2] = 0x4B4D;
    m[CCR / 2 + 1] = 0x3359;
    m[CCR / 2 + 2] = 0x2036;
    memset(b->int_count[chip], 0, sizeof b->int_count[chip]);
    memset(b->int_status[chip], 0, sizeof b->int_status[chip]);
}

static int search(int fam, unsigned char *count, unsigned char *ids)
{
    *count = 1;
    ids[0] = boards[fam].id;
    return 1;
}

static void *open_board(int fam, int seq)
{
    board *b = &boards[fam];
    if (seq != 0) {
        fail(ERR_NO_BOARD);
        return (void *)-1;
    }
    for (int chip = 0; chip < b->chips; chip++)
        reset_chip(b, chip);
    b->auto_trans = 0;
    b->open = 1;
    return b;
}

static int close_board(void *h)
{
    board *b;
    if (h == NULL)
        return 1;
    if (!(b = get(h)))
        return 0;
    b->open = 0;
    return 1;
}

static int read_data(void *h, unsigned addr, unsigned words, void *out)
{
    board *b = get(h);
    if (!b)
        return 0;
    if (addr % 2 || addr + 2u * words > MEM_BYTES)
        return fail(ERR_ADDRESS);
    memcpy(out, b->mem + addr / 2, 2u * words);
    return 1;
}

static int write_word(void *h, unsigned addr, unsigned short val)
{
    board *b = get(h);
    if (!b)
        return 0;
    if (addr % 2 || addr + 2u > MEM_BYTES)
        return fail(ERR_ADDRESS);
    b->mem[addr / 2] = val;
    return 1;
}

static int reset(void *h, int chip_no)
{
    board *b = get(h);
    int chip;
    if (!b || (chip = chip_index(b, chip_no)) < 0)
        return 0;
    reset_chip(b, chip);
    return 1;
}

static int start_auto_trans(void *h, unsigned short mode)
{
    board *b = get(h);
    if (!b)
        return 0;
    b->auto_trans = mode;
    return 1;
}

/* what: 0 the counter, 1 the status. */
static int get_int(void *h, int chip_no, int n, int what, unsigned char *out)
{
    board *b = get(h);
    int chip;
    if (!b || (chip = chip_index(b, chip_no)) < 0)
        return 0;
    memcpy(out, what ? &b->int_status[chip][n] : &b->int_count[chip][n], sizeof(unsigned short));
    return 1;
}

static int clear_int(void *h, int chip_no, int n, int what, unsigned short mask)
{
    board *b = get(h);
    int chip;
    if (!b || (chip = chip_index(b, chip_no)) < 0)
        return 0;
    if (what)
        b->int_status[chip][n] &= (unsigned short)~mask;
    else
        b->int_count[chip][n] = 0;
    return 1;
}

#define COMMON(P, FAM) \
    int P##SearchBoard(unsigned char *count, unsigned char *ids) { return search(FAM, count, ids); } \
    void *P##OpenHandle(int seq) { return open_board(FAM, seq); } \
    int P##CloseHandle(void *h) { return close_board(h); } \
    int P##ReadWord(void *h, unsigned addr, unsigned short *v) { return read_data(h, addr, 1, v); } \
    int P##WriteWord(void *h, unsigned addr, unsigned short v) { return write_word(h, addr, v); } \
    unsigned P##GetVersion(void) { return STUB_VERSION; } \
    unsigned P##GetLastError(void) { return last_error; }

COMMON(Hls, USB)
COMMON(NFS_Hls, NFS)
COMMON(PCI_Hls, PCI)
COMMON(PCIE_Hls, PCIE)
COMMON(PCI2_Hls, PCI2)

/* The USB families: 16-bit block reads and the automatic transfer. */
#define USB_CALLS(P) \
    int P##ReadData(void *h, unsigned short addr, unsigned short words, void *out) \
    { return read_data(h, addr, words, out); } \
    int P##StartAutoTrans(void *h, unsigned short mode) { return start_auto_trans(h, mode); }

USB_CALLS(Hls)
USB_CALLS(NFS_Hls)
int HlsResetMKY36(void *h) { return reset(h, 1); }

int PCI_HlsReadData(void *h, unsigned addr, unsigned words, void *out) { return read_data(h, addr, words, out); }
int PCI_HlsResetBoard(void *h) { return reset(h, 1); }
int PCIE_HlsResetBoard(void *h) { return reset(h, 1); }
int PCI2_HlsResetBoard(void *h, int chip) { return reset(h, chip); }

/* Interrupt calls: PCI clears all status bits, PCIE the bits of a mask, PCI2 those of one chip. */
#define INT_CALLS(P, N, CLEAR_ARGS, MASK) \
    int P##GetInt##N##Counter(void *h, unsigned char *out) { return get_int(h, 1, N, 0, out); } \
    int P##GetInt##N##StatusInfo(void *h, unsigned char *out) { return get_int(h, 1, N, 1, out); } \
    int P##ClearInt##N##Counter(void *h) { return clear_int(h, 1, N, 0, 0); } \
    int P##ClearInt##N##StatusInfo CLEAR_ARGS { return clear_int(h, 1, N, 1, MASK); }

INT_CALLS(PCI_Hls, 0, (void *h), 0xFFFF)
INT_CALLS(PCI_Hls, 1, (void *h), 0xFFFF)
INT_CALLS(PCIE_Hls, 0, (void *h, unsigned char mask), mask)
INT_CALLS(PCIE_Hls, 1, (void *h, unsigned char mask), mask)

#define PCI2_INT_CALLS(N) \
    int PCI2_HlsGetInt##N##Counter(void *h, int chip, unsigned char *out) \
    { return get_int(h, chip, N, 0, out); } \
    int PCI2_HlsGetInt##N##StatusInfo(void *h, int chip, unsigned char *out) \
    { return get_int(h, chip, N, 1, out); } \
    int PCI2_HlsClearInt##N##Counter(void *h, int chip) { return clear_int(h, chip, N, 0, 0); } \
    int PCI2_HlsClearInt##N##StatusInfo(void *h, int chip) { return clear_int(h, chip, N, 1, 0xFFFF); }

PCI2_INT_CALLS(0)
PCI2_INT_CALLS(1)
