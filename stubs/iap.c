/* Stand-in for the iOS plugin's App Store functions that IAPHelper calls through DllImport("__Internal");
 * the engine stand-in maps "__Internal" to this library. The App Store can't be had here, so it answers
 * unpaid: after iOS_Init it is inited and can purchase; a purchase answers state -1; a restore answers
 * state 1 with no ids. Only a test's own call to StandIn_SetBought marks a product as bought: then a
 * purchase of it answers 1 and a restore lists it. */
#include <string.h>

#define MAX_IDS 32
#define ID_LEN 128

static char s_bought[MAX_IDS][ID_LEN];
static int s_boughtCnt;
static int s_inited;
static int s_purchaseState;
static int s_restoreState;
static char s_restored[MAX_IDS * (ID_LEN + 1) + 1];

static int find_bought(const char *id) {
	for (int i = 0; i < s_boughtCnt; i++) {
		if (strcmp(s_bought[i], id) == 0) {
			return i;
		}
	}
	return -1;
}

void iOS_Init(const char *itemIDs) { (void)itemIDs; s_inited = 1; s_purchaseState = 0; s_restoreState = 0; }
int iOS_IsInit(void) { return s_inited; }
void iOS_Deinit(void) { s_inited = 0; }
int iOS_CanPurchase(void) { return s_inited; }
void iOS_PurchaseItem(const char *itemID) { s_purchaseState = find_bought(itemID) >= 0 ? 1 : -1; }
int iOS_GetPurchaseState(void) { return s_purchaseState; }

int iOS_RestoreItems(void) {
	s_restored[0] = '\0';
	for (int i = 0; i < s_boughtCnt; i++) {
		if (i > 0) {
			strcat(s_restored, "^");
		}
		strcat(s_restored, s_bought[i]);
	}
	s_restoreState = 1;
	return 0;
}

int iOS_GetRestoreState(void) { return s_restoreState; }
const char *iOS_GetRestoredIDs(void) { return s_restored; }

/* for tests only: marks a product as bought, or not */
void StandIn_SetBought(const char *itemID, int bought) {
	int i = find_bought(itemID);
	if (bought && i < 0 && s_boughtCnt < MAX_IDS && strlen(itemID) < ID_LEN) {
		strcpy(s_bought[s_boughtCnt++], itemID);
	} else if (!bought && i >= 0) {
		strcpy(s_bought[i], s_bought[--s_boughtCnt]);
	}
}
