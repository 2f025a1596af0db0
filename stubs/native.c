/* Stand-ins for the native code that src/Subsystem.cs calls outside itself, so that the library
 * runs under Mono on Linux: parts of the MSVC C/C++ runtime, KERNEL32's pointer encoding, and the
 * realtime host's session call. Backend.dll.config maps their DLL names onto this library. */
#include <pthread.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <sys/mman.h>
#include <unistd.h>

/* MSVC runtime: operator new and delete. The back end keeps native pointers in 32-bit fields,
 * so memory comes from one region reserved below 2 GiB, in power-of-two blocks that delete puts
 * on a free list of their size for the next new to reuse. */
#define REGION_START 0x10000000UL
#define REGION_SIZE 0x40000000UL
#define SIZE_CLASSES 32

static char *region, *region_next;
static void *free_blocks[SIZE_CLASSES];
static pthread_mutex_t region_lock = PTHREAD_MUTEX_INITIALIZER;

static void *allocate_block(unsigned int size_class) {
	void **block = free_blocks[size_class];
	if (block) {
		free_blocks[size_class] = *block;
		return block;
	}
	if (!region) {
		void *reserved = mmap((void *)REGION_START, REGION_SIZE, PROT_READ | PROT_WRITE,
		                      MAP_PRIVATE | MAP_ANONYMOUS | MAP_NORESERVE, -1, 0);
		if (reserved == MAP_FAILED) {
			return NULL;
		}
		if ((uintptr_t)reserved + REGION_SIZE > 0x80000000UL) {
			munmap(reserved, REGION_SIZE);
			return NULL;
		}
		region = region_next = reserved;
	}
	if (region_next + (1UL << size_class) > region + REGION_SIZE) {
		return NULL;
	}
	block = (void **)region_next;
	region_next += 1UL << size_class;
	return block;
}

void *new(unsigned int size) {
	unsigned int size_class = 4;
	while ((1UL << size_class) < (unsigned long)size + 8) {
		size_class++;
	}
	if (size_class >= SIZE_CLASSES) {
		return NULL;
	}
	pthread_mutex_lock(&region_lock);
	void **block = allocate_block(size_class);
	pthread_mutex_unlock(&region_lock);
	if (!block) {
		return NULL;
	}
	*(unsigned long *)block = size_class;
	return (char *)block + 8;
}

void delete(void *memory) {
	if (memory) {
		void **block = (void **)((char *)memory - 8);
		unsigned long size_class = *(unsigned long *)block;
		pthread_mutex_lock(&region_lock);
		*block = free_blocks[size_class];
		free_blocks[size_class] = block;
		pthread_mutex_unlock(&region_lock);
	}
}

/* MSVC C++ runtime: the release build's _Container_base0 has no iterators to orphan. */
void OrphanAll(void *container) {
	(void)container;
}

/* MSVC C++ runtime: a C++ throw can't cross into Mono, so bad_alloc ends the process as an
 * uncaught one does. */
void ThrowBadAlloc(void) {
	fputs("terminate called after throwing an instance of 'std::bad_alloc'\n", stderr);
	abort();
}

/* KERNEL32: pointers XORed with a secret of this process. */
static uintptr_t pointer_secret;

void *EncodePointer(void *pointer) {
	if (!pointer_secret) {
		pointer_secret = ((uintptr_t)getpid() << 20 | (uintptr_t)&pointer_secret) ^ 0x5bd1e995UL;
	}
	return (void *)((uintptr_t)pointer ^ pointer_secret);
}

void *DecodePointer(void *pointer) {
	return EncodePointer(pointer);
}

/* The realtime host (a server, not rebuilt here): takes the RIC list of a session and says so. */
void SendRicList(unsigned int session, const void *ric_list) {
	printf("session %u: %d RICs\n", session, *(const int *)((const char *)ric_list + 8));
	fflush(stdout);
}
