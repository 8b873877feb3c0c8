/* Stand-in for the device's BCBTS.dll (Broadcom Bluetooth stack: SPP client and its serial port emulation),
   built for Mono as libBCBTS.so. The Bluetooth connection is a TCP connection to the loopback endpoint in the
   environment variable BLUETOOTH_SPP_ENDPOINT (host:port, default 127.0.0.1:5150), where the dyno stand-in
   listens; the serial port moves that connection's bytes. */
#include <arpa/inet.h>
#include <errno.h>
#include <stdint.h>
#include <stdlib.h>
#include <string.h>
#include <sys/socket.h>
#include <unistd.h>

#define STATUS_PORT_CREATED (-1)
#define STATUS_PORT_OPENED_BUT_DISCONNECTED (-3)
#define STATUS_PORT_CLOSED (-4)
#define STATUS_PORT_DELETED (-5)
#define ASSIGNED_PORT 8

static int port = STATUS_PORT_DELETED;
static int connection = -1;

static void closeConnection(void)
{
    if (connection >= 0) close(connection);
    connection = -1;
}

void SppClientCreate(void) { port = STATUS_PORT_CREATED; }

/* Connects to the dyno: the port is assigned when the connection stands, else the port is disconnected. */
void SppClientOpen(int64_t bluetoothAddress)
{
    const char *endpoint = getenv("BLUETOOTH_SPP_ENDPOINT");
    char host[64] = "127.0.0.1";
    int tcpPort = 5150;
    struct sockaddr_in address;

    if (endpoint != NULL && strchr(endpoint, ':') != NULL && strchr(endpoint, ':') - endpoint < (long)sizeof(host))
    {
        memcpy(host, endpoint, strchr(endpoint, ':') - endpoint);
        host[strchr(endpoint, ':') - endpoint] = 0;
        tcpPort = atoi(strchr(endpoint, ':') + 1);
    }
    closeConnection();
    memset(&address, 0, sizeof(address));
    address.sin_family = AF_INET;
    address.sin_port = htons(tcpPort);
    connection = socket(AF_INET, SOCK_STREAM, 0);
    if (connection >= 0 && inet_pton(AF_INET, host, &address.sin_addr) == 1 && connect(connection, (struct sockaddr *)&address, sizeof(address)) == 0)
    {
        port = ASSIGNED_PORT;
    }
    else
    {
        closeConnection();
        port = STATUS_PORT_OPENED_BUT_DISCONNECTED;
    }
}

void SppClientClose(void)
{
    closeConnection();
    port = STATUS_PORT_CLOSED;
}

int SppClientGetPort(void) { return port; }

void SppClientDelete(void)
{
    closeConnection();
    port = STATUS_PORT_DELETED;
}

int SerialPortOpen(void) { return connection >= 0; }

/* Hands over what has arrived, without waiting; a connection the dyno closed fails and disconnects the port. */
uint32_t SerialPortRead(uint8_t *buffer, uint32_t size, uint8_t *bytesRead)
{
    ssize_t count;
    uint32_t length = 0;

    if (connection < 0) return 0;
    count = recv(connection, buffer, size, MSG_DONTWAIT);
    if (count == 0 || (count < 0 && errno != EAGAIN && errno != EWOULDBLOCK))
    {
        closeConnection();
        port = STATUS_PORT_OPENED_BUT_DISCONNECTED;
        return 0;
    }
    if (count > 0) length = (uint32_t)count;
    memcpy(bytesRead, &length, 4);
    return 1;
}

uint32_t SerialPortWrite(const uint8_t *bytes, uint32_t length)
{
    if (connection < 0) return 0;
    return send(connection, bytes, length, MSG_NOSIGNAL) == (ssize_t)length;
}

void SerialPortClose(void) { closeConnection(); }
