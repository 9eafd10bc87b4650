/*
 * Stand-in for the Windows API (kernel32) where there is no Windows: the calls that GvDownloader
 * and NativeWrapper make at run time. Private profile (ini) files, critical sections and events.
 * NativeWrapper.csproj builds it into libwin32stub.so, and each assembly's .config maps
 * kernel32 to it.
 */
#include <ctype.h>
#include <errno.h>
#include <pthread.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <time.h>

#define WAIT_TIMEOUT 258u
#define INFINITE 0xFFFFFFFFu

/* Guards the ini files and the events. */
static pthread_mutex_t g_lock = PTHREAD_MUTEX_INITIALIZER;
static pthread_cond_t g_cond = PTHREAD_COND_INITIALIZER;

/* ---- private profile files ---- */

/* Backslashes are separators, and a bare file name lies in the Windows folder: $WINDIR, or the
   current folder when that is not set. */
static void unix_path(const char *in, char *out, size_t n)
{
	const char *windir = getenv("WINDIR");
	if (windir && !strchr(in, '\\') && !strchr(in, '/'))
		snprintf(out, n, "%s/%s", windir, in);
	else
		snprintf(out, n, "%s", in);
	for (char *p = out; *p; p++)
		if (*p == '\\') *p = '/';
}

static char *read_all(const char *path)
{
	FILE *f = fopen(path, "rb");
	if (!f) return NULL;
	fseek(f, 0, SEEK_END);
	long size = ftell(f);
	fseek(f, 0, SEEK_SET);
	char *text = malloc(size + 1);
	size = (long)fread(text, 1, size, f);
	text[size] = 0;
	fclose(f);
	return text;
}

struct found {
	const char *line, *next;   /* the key's line and the one after it */
	const char *value;         /* the trimmed value */
	size_t value_len;
	const char *ins;           /* where a new key of the section goes; NULL: no such section */
};

/* Looks up key in section; names compare without case, around '=' blanks are ignored. */
static int find(const char *text, const char *section, const char *key, struct found *f)
{
	size_t slen = strlen(section), klen = strlen(key);
	int in = 0;
	f->ins = NULL;
	for (const char *p = text; *p;) {
		const char *eol = strchr(p, '\n');
		const char *next = eol ? eol + 1 : p + strlen(p);
		const char *s = p, *e = next;
		while (s < e && isspace((unsigned char)*s)) s++;
		while (e > s && isspace((unsigned char)e[-1])) e--;
		if (s < e && *s == '[') {
			if (in) return 0;
			const char *close = memchr(s, ']', e - s);
			in = close && (size_t)(close - s - 1) == slen && !strncasecmp(s + 1, section, slen);
			if (in) f->ins = next;
		} else if (in && s < e) {
			f->ins = next;
			const char *eq = memchr(s, '=', e - s);
			const char *ke = eq;
			while (eq && ke > s && isspace((unsigned char)ke[-1])) ke--;
			if (eq && (size_t)(ke - s) == klen && !strncasecmp(s, key, klen)) {
				const char *v = eq + 1;
				while (v < e && isspace((unsigned char)*v)) v++;
				f->line = p;
				f->next = next;
				f->value = v;
				f->value_len = e - v;
				return 1;
			}
		}
		p = next;
	}
	return 0;
}

int GetPrivateProfileString(const char *section, const char *key, const char *def, char *buf, int size, const char *file)
{
	char path[4096];
	struct found f;
	unix_path(file, path, sizeof path);
	pthread_mutex_lock(&g_lock);
	char *text = read_all(path);
	const char *value = def ? def : "";
	size_t len = strlen(value);
	if (text && find(text, section, key, &f)) {
		value = f.value;
		len = f.value_len;
	}
	if (len > (size_t)size - 1) len = size - 1;
	memcpy(buf, value, len);
	buf[len] = 0;
	free(text);
	pthread_mutex_unlock(&g_lock);
	return (int)len;
}

/* Replaces the key's line, or adds the key at the end of its section, or adds the section at the
   end of the file, which is made when missing. */
long WritePrivateProfileString(const char *section, const char *key, const char *value, const char *file)
{
	char path[4096];
	struct found f;
	unix_path(file, path, sizeof path);
	pthread_mutex_lock(&g_lock);
	char *text = read_all(path);
	if (!text) text = strdup("");
	int found = find(text, section, key, &f);
	FILE *out = fopen(path, "wb");
	if (out) {
		const char *cut = found ? f.line : f.ins ? f.ins : text + strlen(text);
		const char *rest = found ? f.next : cut;
		fwrite(text, 1, cut - text, out);
		if (cut > text && cut[-1] != '\n') fputs("\r\n", out);
		if (!found && !f.ins) fprintf(out, "[%s]\r\n", section);
		fprintf(out, "%s=%s\r\n", key, value);
		fputs(rest, out);
		fclose(out);
	}
	free(text);
	pthread_mutex_unlock(&g_lock);
	return out != NULL;
}

/* The bytes as hex, then a checksum byte: their sum modulo 256. */
long WritePrivateProfileStruct(const char *section, const char *key, const unsigned char *data, unsigned size, const char *file)
{
	char *hex = malloc(2 * size + 3);
	unsigned sum = 0;
	for (unsigned i = 0; i < size; i++) {
		sprintf(hex + 2 * i, "%02X", data[i]);
		sum += data[i];
	}
	sprintf(hex + 2 * size, "%02X", sum & 0xFF);
	long result = WritePrivateProfileString(section, key, hex, file);
	free(hex);
	return result;
}

/* Succeeds only when the value holds exactly size bytes and its checksum fits. */
int GetPrivateProfileStruct(const char *section, const char *key, unsigned char *data, int size, const char *file)
{
	char *hex = malloc(2 * size + 4);
	unsigned sum = 0, byte, check = 0;
	int ok = GetPrivateProfileString(section, key, "", hex, 2 * size + 4, file) == 2 * size + 2;
	for (int i = 0; ok && i < size; i++) {
		ok = sscanf(hex + 2 * i, "%2X", &byte) == 1;
		data[i] = (unsigned char)byte;
		sum += byte;
	}
	ok = ok && sscanf(hex + 2 * size, "%2X", &check) == 1 && check == (sum & 0xFF);
	free(hex);
	return ok;
}

/* ---- critical sections: a recursive mutex, kept in the first field (DebugInfo) ---- */

typedef struct { pthread_mutex_t *lock; } CRITICAL_SECTION;

void InitializeCriticalSection(CRITICAL_SECTION *cs)
{
	pthread_mutexattr_t attr;
	pthread_mutexattr_init(&attr);
	pthread_mutexattr_settype(&attr, PTHREAD_MUTEX_RECURSIVE);
	cs->lock = malloc(sizeof(pthread_mutex_t));
	pthread_mutex_init(cs->lock, &attr);
	pthread_mutexattr_destroy(&attr);
}

void EnterCriticalSection(CRITICAL_SECTION *cs) { pthread_mutex_lock(cs->lock); }

void LeaveCriticalSection(CRITICAL_SECTION *cs) { pthread_mutex_unlock(cs->lock); }

void DeleteCriticalSection(CRITICAL_SECTION *cs)
{
	pthread_mutex_destroy(cs->lock);
	free(cs->lock);
	cs->lock = NULL;
}

/* ---- events ---- */

typedef struct { int manual, set; } EVENT;

void *CreateEventW(void *attributes, int manual, int initial, const void *name)
{
	EVENT *e = malloc(sizeof *e);
	e->manual = manual;
	e->set = initial;
	return e;
}

static int set_event(void *h, int set)
{
	pthread_mutex_lock(&g_lock);
	((EVENT *)h)->set = set;
	pthread_cond_broadcast(&g_cond);
	pthread_mutex_unlock(&g_lock);
	return 1;
}

int SetEvent(void *h) { return set_event(h, 1); }

int ResetEvent(void *h) { return set_event(h, 0); }

/* The only handles made here are events. */
int CloseHandle(void *h)
{
	free(h);
	return 1;
}

/* Waits for any one of the events (the callers never wait for all of them). */
unsigned WaitForMultipleObjects(unsigned count, void **handles, int wait_all, unsigned ms)
{
	struct timespec end;
	clock_gettime(CLOCK_REALTIME, &end);
	end.tv_sec += ms / 1000;
	end.tv_nsec += (long)(ms % 1000) * 1000000;
	if (end.tv_nsec >= 1000000000) {
		end.tv_sec++;
		end.tv_nsec -= 1000000000;
	}
	pthread_mutex_lock(&g_lock);
	for (;;) {
		for (unsigned i = 0; i < count; i++) {
			EVENT *e = handles[i];
			if (e->set) {
				if (!e->manual) e->set = 0;
				pthread_mutex_unlock(&g_lock);
				return i;
			}
		}
		if (ms == INFINITE)
			pthread_cond_wait(&g_cond, &g_lock);
		else if (pthread_cond_timedwait(&g_cond, &g_lock, &end) == ETIMEDOUT) {
			pthread_mutex_unlock(&g_lock);
			return WAIT_TIMEOUT;
		}
	}
}
