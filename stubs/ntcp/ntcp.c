/*
 * Stand-in for ntcp.dll, the native SDK of Tattile VEGA cameras (not to be had here).
 * It does the TLV buffer work of the SDK and speaks its own simple framing over TCP:
 *   TLV entry:        code int32, length int32, data
 *   command:          command int32, channel int32, length int32, payload   (client -> camera)
 *   command answer:   camera error int32, length int32, payload            (camera -> client)
 *   broadcast:        the command as one UDP datagram to the cameras' port, each camera answering with one datagram
 *   stream request:   command -1, channel, length, then start, stop and stream code int32 and the start payload
 *   stream frame,
 *   pushed event:     length int32, payload
 * All integers little endian. Built with gcc, mapped for Mono by dllmap (ntcpsdk.NET.dll.config).
 */
#include <arpa/inet.h>
#include <errno.h>
#include <fcntl.h>
#include <netinet/in.h>
#include <netinet/tcp.h>
#include <poll.h>
#include <pthread.h>
#include <stdint.h>
#include <stdlib.h>
#include <string.h>
#include <sys/socket.h>
#include <sys/time.h>
#include <unistd.h>

enum {
    NTCP_OK = 0x00, NTCP_ERR_GENERIC = 0x01, NTCP_ERR_NULL_POINTER = 0x02, NTCP_ERR_MALLOC = 0x03,
    NTCP_ERR_INVALID_PARAMETER = 0x05, NTCP_ERR_PARAMETER_CODE_NOT_FOUND = 0x08, NTCP_ERR_BUFFER_CORRUPTED = 0x09,
    NTCP_ERR_BUFFER_TOO_SMALL = 0x0A, NTCP_ERR_SOCKET_INIT = 0x0C, NTCP_ERR_SOCKET_BIND = 0x0D,
    NTCP_ERR_SOCKET_GENERIC = 0x0E, NTCP_ERR_SOCKET_TIMEOUT = 0x0F, NTCP_ERR_SOCKET_CLOSED = 0x10,
    NTCP_ERR_INVALID_IP = 0x12, NTCP_ERR_THREAD_CREATE = 0x13, NTCP_ERR_NO_CONNECTION_AVAILABLE = 21,
    NTCP_ERR_NO_NEW_MESSAGES = 22, NTCP_ERR_STREAMING_IN_PROGRESS = 0x32, NTCP_ERR_STREAMING_STOPPED = 0x33,
    NTCP_ERR_STREAMING_MAX_REACHED = 0x34, NTCP_ERR_STREAMING_NO_STREAM_AVAILABLE = 0x35, NTCP_ERR_INTERNAL_CAMERA = 0xFA
};

#define MAX_STREAMS 8

typedef struct { uint8_t day, month; int16_t year, hour, min, sec, ms; } sc_date_time;

typedef struct frame { struct frame *next; int size; uint8_t data[]; } frame;

typedef struct {
    int fd, id, active, stopped, fifo_size, count;
    pthread_t thread;
    pthread_mutex_t lock;
    frame *head, *tail;
} stream;

typedef struct {
    int fd, channel, streams_started;
    char local[64], remote[64];
    uint16_t port;
    int timeout_ms;
    pthread_mutex_t lock;
    stream streams[MAX_STREAMS];
} client;

/* ---------- TLV buffers ---------- */

static int tlv_find(int code, const uint8_t *buf, int size, const uint8_t **data, int *len)
{
    int pos = 0;
    if (buf == NULL) return NTCP_ERR_NULL_POINTER;
    while (pos + 8 <= size) {
        int32_t c, l;
        memcpy(&c, buf + pos, 4);
        memcpy(&l, buf + pos + 4, 4);
        if (l < 0 || pos + 8 + l > size) return NTCP_ERR_BUFFER_CORRUPTED;
        if (c == code) { *data = buf + pos + 8; *len = l; return NTCP_OK; }
        pos += 8 + l;
    }
    return NTCP_ERR_PARAMETER_CODE_NOT_FOUND;
}

int Interpreter_SetBuffer(uint8_t **pBuffer, int *BufferSize, int *BufferSizeUsed, const void *pdata, int datasize, int code, int AllowRealloc)
{
    if (pBuffer == NULL || BufferSize == NULL || BufferSizeUsed == NULL || (pdata == NULL && datasize > 0)) return NTCP_ERR_NULL_POINTER;
    if (*BufferSizeUsed + 8 + datasize > *BufferSize) {
        uint8_t *n;
        if (!AllowRealloc) return NTCP_ERR_BUFFER_TOO_SMALL;
        n = realloc(*pBuffer, *BufferSizeUsed + 8 + datasize);
        if (n == NULL) return NTCP_ERR_MALLOC;
        *pBuffer = n;
        *BufferSize = *BufferSizeUsed + 8 + datasize;
    }
    memcpy(*pBuffer + *BufferSizeUsed, &code, 4);
    memcpy(*pBuffer + *BufferSizeUsed + 4, &datasize, 4);
    if (datasize > 0) memcpy(*pBuffer + *BufferSizeUsed + 8, pdata, datasize);
    *BufferSizeUsed += 8 + datasize;
    return NTCP_OK;
}

int Interpreter_SetLong(uint8_t **pBuffer, int *BufferSize, int *BufferSizeUsed, int32_t value, int code, int AllowRealloc)
{
    return Interpreter_SetBuffer(pBuffer, BufferSize, BufferSizeUsed, &value, 4, code, AllowRealloc);
}

int Interpreter_SetDateTime(uint8_t **pBuffer, int *BufferSize, int *BufferSizeUsed, const sc_date_time *dt, int code, int AllowRealloc)
{
    return Interpreter_SetBuffer(pBuffer, BufferSize, BufferSizeUsed, dt, sizeof(sc_date_time), code, AllowRealloc);
}

int Interpreter_GetBufferPtr(const uint8_t **pData, int *DataWritten, int code, const uint8_t *pBuffer, int BufferSize)
{
    return tlv_find(code, pBuffer, BufferSize, pData, DataWritten);
}

/* an image entry holds its width and height, then the JPEG */
int Interpreter_GetImagePtr(const uint8_t **pData, int *DataWritten, int *sizeX, int *sizeY, int code, const uint8_t *pBuffer, int BufferSize)
{
    const uint8_t *d;
    int l, ret = tlv_find(code, pBuffer, BufferSize, &d, &l);
    if (ret != NTCP_OK) return ret;
    if (l < 8) return NTCP_ERR_BUFFER_CORRUPTED;
    memcpy(sizeX, d, 4);
    memcpy(sizeY, d + 4, 4);
    *pData = d + 8;
    *DataWritten = l - 8;
    return NTCP_OK;
}

int Interpreter_GetLong(int32_t *value, int code, const uint8_t *pBuffer, int BufferSize)
{
    const uint8_t *d;
    int l, ret = tlv_find(code, pBuffer, BufferSize, &d, &l);
    if (ret != NTCP_OK) return ret;
    if (l != 4) return NTCP_ERR_BUFFER_CORRUPTED;
    memcpy(value, d, 4);
    return NTCP_OK;
}

int Interpreter_GetDateTime(sc_date_time *dt, int code, const uint8_t *pBuffer, int BufferSize)
{
    const uint8_t *d;
    int l, ret = tlv_find(code, pBuffer, BufferSize, &d, &l);
    if (ret != NTCP_OK) return ret;
    if (l != (int)sizeof(sc_date_time)) return NTCP_ERR_BUFFER_CORRUPTED;
    memcpy(dt, d, l);
    return NTCP_OK;
}

void vrc_free(void **ptr)
{
    if (ptr == NULL) return;
    free(*ptr);
    *ptr = NULL;
}

/* ---------- sockets ---------- */

static int send_all(int fd, const void *data, int size)
{
    const uint8_t *p = data;
    while (size > 0) {
        ssize_t n = send(fd, p, size, MSG_NOSIGNAL);
        if (n < 0 && errno == EINTR) continue;
        if (n <= 0) return NTCP_ERR_SOCKET_CLOSED;
        p += n;
        size -= n;
    }
    return NTCP_OK;
}

static int recv_all(int fd, void *data, int size, int timeout_ms)
{
    uint8_t *p = data;
    while (size > 0) {
        struct pollfd pfd = { fd, POLLIN, 0 };
        ssize_t n;
        int r = poll(&pfd, 1, timeout_ms);
        if (r == 0) return NTCP_ERR_SOCKET_TIMEOUT;
        if (r < 0 && errno == EINTR) continue;   /* the runtime's signals interrupt waits */
        if (r < 0) return NTCP_ERR_SOCKET_GENERIC;
        n = recv(fd, p, size, 0);
        if (n < 0 && errno == EINTR) continue;
        if (n <= 0) return NTCP_ERR_SOCKET_CLOSED;
        p += n;
        size -= n;
    }
    return NTCP_OK;
}

/* reads a length-prefixed block into a new buffer */
static int recv_block(int fd, uint8_t **data, int *size, int timeout_ms)
{
    int32_t len;
    int ret = recv_all(fd, &len, 4, timeout_ms);
    if (ret != NTCP_OK) return ret;
    if (len < 0) return NTCP_ERR_BUFFER_CORRUPTED;
    *data = malloc(len > 0 ? len : 1);
    if (*data == NULL) return NTCP_ERR_MALLOC;
    ret = recv_all(fd, *data, len, timeout_ms);
    if (ret != NTCP_OK) { free(*data); *data = NULL; return ret; }
    *size = len;
    return NTCP_OK;
}

static int tcp_connect(const char *local, const char *remote, uint16_t port, int timeout_ms, int *err)
{
    struct sockaddr_in addr = { 0 };
    struct pollfd pfd;
    int fd, so_err = 0, flags;
    socklen_t sl = sizeof(so_err);

    addr.sin_family = AF_INET;
    addr.sin_port = htons(port);
    if (inet_pton(AF_INET, remote, &addr.sin_addr) != 1) { *err = NTCP_ERR_INVALID_IP; return -1; }
    fd = socket(AF_INET, SOCK_STREAM, 0);
    if (fd < 0) { *err = NTCP_ERR_SOCKET_INIT; return -1; }
    if (local != NULL && local[0] != 0) {
        struct sockaddr_in la = { 0 };
        la.sin_family = AF_INET;
        if (inet_pton(AF_INET, local, &la.sin_addr) != 1 || bind(fd, (struct sockaddr *)&la, sizeof(la)) != 0) {
            close(fd);
            *err = NTCP_ERR_SOCKET_BIND;
            return -1;
        }
    }
    flags = fcntl(fd, F_GETFL, 0);
    fcntl(fd, F_SETFL, flags | O_NONBLOCK);
    if (connect(fd, (struct sockaddr *)&addr, sizeof(addr)) != 0 && errno != EINPROGRESS) {
        close(fd);
        *err = NTCP_ERR_SOCKET_GENERIC;
        return -1;
    }
    pfd.fd = fd;
    pfd.events = POLLOUT;
    if (poll(&pfd, 1, timeout_ms) != 1 || getsockopt(fd, SOL_SOCKET, SO_ERROR, &so_err, &sl) != 0 || so_err != 0) {
        close(fd);
        *err = so_err != 0 ? NTCP_ERR_SOCKET_GENERIC : NTCP_ERR_SOCKET_TIMEOUT;
        return -1;
    }
    fcntl(fd, F_SETFL, flags);
    *err = NTCP_OK;
    return fd;
}

/* ---------- client ---------- */

void *vrcClient_Open(const char *localIP, const char *remoteIP, uint16_t remotePort, int timeoutMs, int channel, int runKeepAlive, int *socketError)
{
    client *c;
    int fd = tcp_connect(localIP, remoteIP, remotePort, timeoutMs, socketError);
    if (fd < 0) return NULL;
    if (runKeepAlive) {
        int on = 1;
        setsockopt(fd, SOL_SOCKET, SO_KEEPALIVE, &on, sizeof(on));
    }
    c = calloc(1, sizeof(client));
    c->fd = fd;
    c->channel = channel;
    c->port = remotePort;
    c->timeout_ms = timeoutMs > 0 ? timeoutMs : 5000;
    strncpy(c->local, localIP ? localIP : "", sizeof(c->local) - 1);
    strncpy(c->remote, remoteIP, sizeof(c->remote) - 1);
    pthread_mutex_init(&c->lock, NULL);
    return c;
}

int NTCP_client_stream_stop(void *client, int streamID);

int vrcClient_Close(void **socket)
{
    client *c;
    int i;
    if (socket == NULL || *socket == NULL) return NTCP_ERR_NULL_POINTER;
    c = *socket;
    for (i = 0; i < MAX_STREAMS; i++)
        if (c->streams[i].active) NTCP_client_stream_stop(c, c->streams[i].id);
    close(c->fd);
    pthread_mutex_destroy(&c->lock);
    free(c);
    *socket = NULL;
    return NTCP_OK;
}

int vrcClient_IsConnected(void *socket, int *isConnected)
{
    client *c = socket;
    struct pollfd pfd;
    char b;
    if (c == NULL || isConnected == NULL) return NTCP_ERR_NULL_POINTER;
    pfd.fd = c->fd;
    pfd.events = POLLIN;
    *isConnected = !(poll(&pfd, 1, 0) == 1 && recv(c->fd, &b, 1, MSG_PEEK | MSG_DONTWAIT) <= 0);
    return NTCP_OK;
}

int vrcClient_SetChannel(void *socket, int channel)
{
    if (socket == NULL) return NTCP_ERR_NULL_POINTER;
    ((client *)socket)->channel = channel;
    return NTCP_OK;
}

int vrcClient_SendCommand(void *socket, int command, const void *buffer_tx, int buffer_tx_size, uint8_t **buffer_rx, int *buffer_rx_size, int *internal_error)
{
    client *c = socket;
    int32_t head[3], answer[2];
    uint8_t *rx = NULL;
    int ret;
    if (c == NULL) return NTCP_ERR_NULL_POINTER;
    head[0] = command;
    head[1] = c->channel;
    head[2] = buffer_tx != NULL ? buffer_tx_size : 0;
    pthread_mutex_lock(&c->lock);
    ret = send_all(c->fd, head, sizeof(head));
    if (ret == NTCP_OK && head[2] > 0) ret = send_all(c->fd, buffer_tx, head[2]);
    if (ret == NTCP_OK) ret = recv_all(c->fd, answer, sizeof(answer), c->timeout_ms);
    if (ret == NTCP_OK) {
        rx = malloc(answer[1] > 0 ? answer[1] : 1);
        ret = recv_all(c->fd, rx, answer[1], c->timeout_ms);
    }
    pthread_mutex_unlock(&c->lock);
    if (ret != NTCP_OK) { free(rx); return ret; }
    if (internal_error != NULL) *internal_error = answer[0];
    if (buffer_rx != NULL && buffer_rx_size != NULL) { *buffer_rx = rx; *buffer_rx_size = answer[1]; }
    else free(rx);
    return answer[0] == 0 ? NTCP_OK : NTCP_ERR_INTERNAL_CAMERA;
}

int vrcClient_NOP(void *socket)
{
    int err = 0;
    return vrcClient_SendCommand(socket, 25150, NULL, 0, NULL, NULL, &err);
}

/* sends the command to every camera at remotePort and gathers their answers until timeoutMs has passed */
int vrcClient_SendCommandBroadcast(const char *localIP, uint16_t remotePort, int timeoutMs, int command, const void *buffer_tx, int buffer_tx_size,
                                   uint8_t **buffer_rx, int *buffer_rx_size, int *buffer_rx_count, int buffer_rx_max, int *internal_error)
{
    struct sockaddr_in la = { 0 }, to = { 0 };
    struct timeval end, now;
    uint8_t *dgram, answer[65536];
    int32_t head[3];
    int fd, on = 1;
    if (buffer_rx == NULL || buffer_rx_size == NULL || buffer_rx_count == NULL) return NTCP_ERR_NULL_POINTER;
    *buffer_rx_count = 0;
    la.sin_family = AF_INET;
    if (localIP == NULL || inet_pton(AF_INET, localIP, &la.sin_addr) != 1) return NTCP_ERR_INVALID_IP;
    fd = socket(AF_INET, SOCK_DGRAM, 0);
    if (fd < 0) return NTCP_ERR_SOCKET_INIT;
    setsockopt(fd, SOL_SOCKET, SO_BROADCAST, &on, sizeof(on));
    if (bind(fd, (struct sockaddr *)&la, sizeof(la)) != 0) { close(fd); return NTCP_ERR_SOCKET_BIND; }
    head[0] = command;
    head[1] = 0;
    head[2] = buffer_tx != NULL ? buffer_tx_size : 0;
    dgram = malloc(sizeof(head) + head[2]);
    memcpy(dgram, head, sizeof(head));
    if (head[2] > 0) memcpy(dgram + sizeof(head), buffer_tx, head[2]);
    to.sin_family = AF_INET;
    to.sin_port = htons(remotePort);
    to.sin_addr.s_addr = htonl(INADDR_BROADCAST);
    if (sendto(fd, dgram, sizeof(head) + head[2], 0, (struct sockaddr *)&to, sizeof(to)) < 0) { free(dgram); close(fd); return NTCP_ERR_SOCKET_GENERIC; }
    free(dgram);
    gettimeofday(&end, NULL);
    end.tv_sec += timeoutMs / 1000;
    end.tv_usec += timeoutMs % 1000 * 1000;
    for (;;) {
        struct pollfd pfd = { fd, POLLIN, 0 };
        int32_t err, len;
        ssize_t n;
        long left;
        gettimeofday(&now, NULL);
        left = (end.tv_sec - now.tv_sec) * 1000 + (end.tv_usec - now.tv_usec) / 1000;
        if (*buffer_rx_count >= buffer_rx_max || left <= 0 || poll(&pfd, 1, left) != 1) break;
        n = recv(fd, answer, sizeof(answer), 0);
        if (n < 8) continue;
        memcpy(&err, answer, 4);
        memcpy(&len, answer + 4, 4);
        if (len < 0 || len > n - 8) continue;
        if (internal_error != NULL && err != 0) *internal_error = err;
        buffer_rx[*buffer_rx_count] = malloc(len > 0 ? len : 1);
        memcpy(buffer_rx[*buffer_rx_count], answer + 8, len);
        buffer_rx_size[(*buffer_rx_count)++] = len;
    }
    close(fd);
    return NTCP_OK;
}

/* ---------- streams: one connection each, frames collected by a thread ---------- */

static void *stream_thread(void *arg)
{
    stream *s = arg;
    for (;;) {
        uint8_t *data;
        int size;
        frame *f;
        if (recv_block(s->fd, &data, &size, -1) != NTCP_OK) break;
        f = malloc(sizeof(frame) + size);
        f->next = NULL;
        f->size = size;
        memcpy(f->data, data, size);
        free(data);
        pthread_mutex_lock(&s->lock);
        if (s->tail) s->tail->next = f; else s->head = f;
        s->tail = f;
        if (++s->count > s->fifo_size) {
            frame *old = s->head;
            s->head = old->next;
            free(old);
            s->count--;
        }
        pthread_mutex_unlock(&s->lock);
    }
    pthread_mutex_lock(&s->lock);
    s->stopped = 1;
    pthread_mutex_unlock(&s->lock);
    return NULL;
}

int NTCP_client_stream_start(void *client_, int startCommandCode, const void *startPayload, int startPayloadSize,
                             int stopCommandCode, int streamCommandCode, int channel, int fifoSize, int *streamID, int *internalError)
{
    client *c = client_;
    stream *s = NULL;
    int32_t head[6], answer[2];
    uint8_t *rx = NULL;
    int i, err, ret;
    if (c == NULL || streamID == NULL) return NTCP_ERR_NULL_POINTER;
    for (i = 0; i < MAX_STREAMS; i++)
        if (!c->streams[i].active) { s = &c->streams[i]; break; }
    if (s == NULL) return NTCP_ERR_STREAMING_MAX_REACHED;
    memset(s, 0, sizeof(*s));
    s->fd = tcp_connect(c->local, c->remote, c->port, c->timeout_ms, &err);
    if (s->fd < 0) return err;
    head[0] = -1;
    head[1] = channel;
    head[2] = 12 + (startPayload != NULL ? startPayloadSize : 0);
    head[3] = startCommandCode;
    head[4] = stopCommandCode;
    head[5] = streamCommandCode;
    ret = send_all(s->fd, head, sizeof(head));
    if (ret == NTCP_OK && head[2] > 12) ret = send_all(s->fd, startPayload, head[2] - 12);
    if (ret == NTCP_OK) ret = recv_all(s->fd, answer, sizeof(answer), c->timeout_ms);
    if (ret == NTCP_OK && answer[1] > 0) {
        rx = malloc(answer[1]);
        ret = recv_all(s->fd, rx, answer[1], c->timeout_ms);
        free(rx);
    }
    if (ret == NTCP_OK && answer[0] != 0) {
        if (internalError != NULL) *internalError = answer[0];
        ret = NTCP_ERR_INTERNAL_CAMERA;
    }
    if (ret != NTCP_OK) { close(s->fd); return ret; }
    s->fifo_size = fifoSize > 0 ? fifoSize : 1;
    pthread_mutex_init(&s->lock, NULL);
    if (pthread_create(&s->thread, NULL, stream_thread, s) != 0) { close(s->fd); return NTCP_ERR_THREAD_CREATE; }
    s->active = 1;
    s->id = *streamID = c->streams_started++ * MAX_STREAMS + i;   /* a stopped stream's id is not given again */
    return NTCP_OK;
}

int NTCP_client_stream_stop(void *client_, int streamID)
{
    client *c = client_;
    stream *s;
    if (c == NULL) return NTCP_ERR_NULL_POINTER;
    s = &c->streams[streamID % MAX_STREAMS];
    if (streamID < 0 || !s->active || s->id != streamID) return NTCP_ERR_STREAMING_STOPPED;
    shutdown(s->fd, SHUT_RDWR);
    pthread_join(s->thread, NULL);
    close(s->fd);
    while (s->head) { frame *f = s->head; s->head = f->next; free(f); }
    pthread_mutex_destroy(&s->lock);
    s->active = 0;
    return NTCP_OK;
}

static int stream_take(void *client_, int streamID, uint8_t **payload, int *size, int newest)
{
    client *c = client_;
    stream *s;
    frame *f;
    if (c == NULL || payload == NULL || size == NULL) return NTCP_ERR_NULL_POINTER;
    s = &c->streams[streamID % MAX_STREAMS];
    if (streamID < 0 || !s->active || s->id != streamID) return NTCP_ERR_STREAMING_STOPPED;
    pthread_mutex_lock(&s->lock);
    if (s->head == NULL) {
        int stopped = s->stopped;
        pthread_mutex_unlock(&s->lock);
        return stopped ? NTCP_ERR_STREAMING_STOPPED : NTCP_ERR_STREAMING_NO_STREAM_AVAILABLE;
    }
    while (newest && s->head->next) { f = s->head; s->head = f->next; free(f); s->count--; }
    f = s->head;
    s->head = f->next;
    if (s->head == NULL) s->tail = NULL;
    s->count--;
    pthread_mutex_unlock(&s->lock);
    *payload = malloc(f->size > 0 ? f->size : 1);
    memcpy(*payload, f->data, f->size);
    *size = f->size;
    free(f);
    return NTCP_OK;
}

int NTCP_client_stream_get(void *client, int streamID, uint8_t **streamPayload, int *streamPayloadSize)
{
    return stream_take(client, streamID, streamPayload, streamPayloadSize, 0);
}

int NTCP_client_stream_get_newest(void *client, int streamID, uint8_t **streamPayload, int *streamPayloadSize)
{
    return stream_take(client, streamID, streamPayload, streamPayloadSize, 1);
}

/* ---------- receiver of the events the cameras push ---------- */

void *vrcReceiver_Open(const char *localIP, uint16_t localPort, int timeoutMs, int *socketError)
{
    struct sockaddr_in addr = { 0 };
    int fd, on = 1, *h;
    addr.sin_family = AF_INET;
    addr.sin_port = htons(localPort);
    if (inet_pton(AF_INET, localIP, &addr.sin_addr) != 1) { *socketError = NTCP_ERR_INVALID_IP; return NULL; }
    fd = socket(AF_INET, SOCK_STREAM, 0);
    if (fd < 0) { *socketError = NTCP_ERR_SOCKET_INIT; return NULL; }
    setsockopt(fd, SOL_SOCKET, SO_REUSEADDR, &on, sizeof(on));
    if (bind(fd, (struct sockaddr *)&addr, sizeof(addr)) != 0 || listen(fd, 8) != 0) {
        close(fd);
        *socketError = NTCP_ERR_SOCKET_BIND;
        return NULL;
    }
    (void)timeoutMs;
    h = malloc(sizeof(int));
    *h = fd;
    *socketError = NTCP_OK;
    return h;
}

int vrcReceiver_Close(void **socket)
{
    if (socket == NULL || *socket == NULL) return NTCP_ERR_NULL_POINTER;
    shutdown(*(int *)*socket, SHUT_RDWR);
    close(*(int *)*socket);
    *(int *)*socket = -1;   /* kept: the receiver thread still asks it and then stops */
    *socket = NULL;
    return NTCP_OK;
}

void *vrcReceiver_WaitConnection(void *socket, int *socketError)
{
    struct pollfd pfd;
    int fd, *h;
    if (socket == NULL || *(int *)socket < 0) { *socketError = NTCP_ERR_SOCKET_CLOSED; return NULL; }
    pfd.fd = *(int *)socket;
    pfd.events = POLLIN;
    if (poll(&pfd, 1, 0) == 0) { *socketError = NTCP_ERR_NO_CONNECTION_AVAILABLE; return NULL; }
    fd = accept(pfd.fd, NULL, NULL);
    if (fd < 0) { *socketError = NTCP_ERR_SOCKET_CLOSED; return NULL; }
    h = malloc(sizeof(int));
    *h = fd;
    *socketError = NTCP_OK;
    return h;
}

int vrcReceiver_RetrieveEventFromConnection(void *connection, uint8_t **buffer_rx, int *buffer_rx_size)
{
    struct pollfd pfd;
    if (connection == NULL || buffer_rx == NULL || buffer_rx_size == NULL) return NTCP_ERR_NULL_POINTER;
    pfd.fd = *(int *)connection;
    pfd.events = POLLIN;
    if (poll(&pfd, 1, 0) == 0) return NTCP_ERR_NO_NEW_MESSAGES;
    return recv_block(pfd.fd, buffer_rx, buffer_rx_size, 5000);
}

int vrcReceiver_CloseAcceptedConnection(void **connection)
{
    if (connection == NULL || *connection == NULL) return NTCP_ERR_NULL_POINTER;
    close(*(int *)*connection);
    free(*connection);
    *connection = NULL;
    return NTCP_OK;
}
