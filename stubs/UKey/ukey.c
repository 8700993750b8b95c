/* Stand-in for the GM UKey SDK (HWPDFSignature.dll, SDR_* calls) that PrinoTro.HWApi.HWPDFSignatureApi
 * imports. There is no UKey here: the key is the folder that HWUKEY_DIR names (unset or missing: no key
 * plugged in), holding
 *   sign.cer   the signing certificate (PEM), exported as the Base64 of its DER
 *   enc.cer    the encryption certificate (PEM, optional)
 *   sign.key   the private key (PEM; the signing password decrypts it if it is encrypted)
 *   pin        the user PIN (optional; none: any PIN opens the key)
 * Signing is RSA with SHA-256 (PKCS#1 v1.5) through OpenSSL, in place of the key's SM2. One program may
 * hold the key at a time: connecting while connected fails with "device busy".
 * Built by .ci/run: gcc -shared -fPIC -o libHWPDFSignature.so ukey.c -lcrypto
 */
#include <openssl/evp.h>
#include <openssl/pem.h>
#include <openssl/x509.h>
#include <stdio.h>
#include <string.h>

enum { ERR_NOTLOADED = -101, ERR_NODEVICE = -102, ERR_BUSY = -103, ERR_NOTCONNECTED = -104, ERR_PIN = -105,
       ERR_NOTLOGGEDIN = -106, ERR_NOCONTAINER = -107, ERR_NOCERT = -108, ERR_NOKEY = -109, ERR_SIGN = -110,
       ERR_BUFFER = -111 };
#define CERT_BUFFER 25600 /* the caller's buffer */
#define SIGN_BUFFER 256

static int loaded, connected, logged_in, container;
static char dir[1024];

static FILE *open_file(const char *name, const char *mode)
{
    char path[1200];
    snprintf(path, sizeof path, "%s/%s", dir, name);
    return fopen(path, mode);
}

int SDR_Load(void) { loaded = 1; return 0; }

int SDR_Free(void)
{
    if (!loaded) return ERR_NOTLOADED;
    loaded = 0;
    return 0;
}

int SDR_ConnectChipstDev(const char *device)
{
    const char *d = getenv("HWUKEY_DIR");
    if (!loaded) return ERR_NOTLOADED;
    if (connected) return ERR_BUSY;
    if (!d || !*d) return ERR_NODEVICE;
    snprintf(dir, sizeof dir, "%s", d);
    FILE *f = open_file("sign.cer", "r");
    if (!f) return ERR_NODEVICE;
    fclose(f);
    connected = 1;
    logged_in = container = 0;
    return 0;
}

int SDR_DisconnectChipsetDev(void)
{
    if (!connected) return ERR_NOTCONNECTED;
    connected = logged_in = container = 0;
    return 0;
}

int SDR_VerifyPIN(const char *pin, unsigned int *retry)
{
    char want[256] = "";
    if (!connected) return ERR_NOTCONNECTED;
    FILE *f = open_file("pin", "r");
    if (f) {
        if (!fgets(want, sizeof want, f)) want[0] = 0;
        fclose(f);
        want[strcspn(want, "\r\n")] = 0;
        if (strcmp(want, pin ? pin : "")) return ERR_PIN;
    }
    logged_in = 1;
    return 0;
}

int SDR_OpenContainer(const char *name)
{
    if (!logged_in) return ERR_NOTLOGGEDIN;
    container = 1; /* the key holds one container; any name opens it */
    return 0;
}

int SDR_GetCertStream(unsigned char *buf, unsigned int *len, int isCert)
{
    if (!container) return ERR_NOCONTAINER;
    FILE *f = open_file(isCert ? "sign.cer" : "enc.cer", "r");
    X509 *cert = f ? PEM_read_X509(f, NULL, NULL, NULL) : NULL;
    if (f) fclose(f);
    if (!cert) return ERR_NOCERT;
    unsigned char *der = NULL;
    int n = i2d_X509(cert, &der);
    X509_free(cert);
    if (n <= 0) return ERR_NOCERT;
    if (4 * ((n + 2) / 3) + 1 > CERT_BUFFER) { OPENSSL_free(der); return ERR_BUFFER; }
    *len = (unsigned int)EVP_EncodeBlock(buf, der, n);
    OPENSSL_free(der);
    return 0;
}

int SDR_DataSignature(unsigned char *data, const char *password, unsigned int dataLen, unsigned int retry,
                      unsigned char *signedValue, unsigned int *signedValueLen)
{
    if (!container) return ERR_NOCONTAINER;
    FILE *f = open_file("sign.key", "r");
    EVP_PKEY *key = f ? PEM_read_PrivateKey(f, NULL, NULL, (void *)password) : NULL;
    if (f) fclose(f);
    if (!key) return ERR_NOKEY;
    EVP_MD_CTX *ctx = EVP_MD_CTX_new();
    size_t n = 0;
    int ok = EVP_DigestSignInit(ctx, NULL, EVP_sha256(), NULL, key) == 1
             && EVP_DigestSign(ctx, NULL, &n, data, dataLen) == 1 && n <= SIGN_BUFFER
             && EVP_DigestSign(ctx, signedValue, &n, data, dataLen) == 1;
    EVP_MD_CTX_free(ctx);
    EVP_PKEY_free(key);
    if (!ok) return n > SIGN_BUFFER ? ERR_BUFFER : ERR_SIGN;
    *signedValueLen = (unsigned int)n;
    return 0;
}

int SDR_GetErrorMessage(int code, char *buf, int size)
{
    const char *msg;
    switch (code) {
    case 0: msg = "成功"; break;
    case ERR_NOTLOADED: msg = "核心模块未加载"; break;
    case ERR_NODEVICE: msg = "未检测到UKey"; break;
    case ERR_BUSY: msg = "UKey已被占用"; break;
    case ERR_NOTCONNECTED: msg = "UKey未连接"; break;
    case ERR_PIN: msg = "PIN码错误"; break;
    case ERR_NOTLOGGEDIN: msg = "未登录UKey"; break;
    case ERR_NOCONTAINER: msg = "容器未打开"; break;
    case ERR_NOCERT: msg = "读取证书失败"; break;
    case ERR_NOKEY: msg = "读取私钥失败"; break;
    case ERR_SIGN: msg = "签名失败"; break;
    case ERR_BUFFER: msg = "缓冲区太小"; break;
    default: msg = "未知错误"; break;
    }
    snprintf(buf, size, "%s", msg);
    return 0;
}
