// Stand-in for the native OpenCvWrapper64.dll (not available here), built as
// libOpenCvWrapper64.so for Mono on Linux. Written from the C# caller's contract
// (src/BradeRo/OpenCvWrapper.cs, VideoContols.cs Utility_VideoConvert.Convert,
// CV_VideoPlayer.cs), handing the work on to
// OpenCV 4.6 and to zbar for QR decoding.
//
// One export, CreateInstance(void** buffer, int size): with a too small buffer it
// only returns the slot count (25); otherwise slot 0 = instance, slots 1-24 = the
// functions below in table order. Every function takes the instance first.
// BOOL is a 4-byte int, strings are UTF-8 char*.
// MatData.Type is OpenCV's own type code (cv::Mat::type(), e.g. CV_8UC3 = 16);
// input Mats are built from Depth and Channel (the C# side sends Type 24).
// Output BitmapData is packed native memory valid until the next call on the
// instance; input BitmapData is copied at once.

#include <opencv2/core.hpp>
#include <opencv2/imgproc.hpp>
#include <opencv2/videoio.hpp>
#include <opencv2/objdetect.hpp>
#include <zbar.h>

#include <cstddef>
#include <cstdint>
#include <string>
#include <vector>
#include <unistd.h>

typedef int BOOL;

//---- structs (x64, sequential, as the C# side lays them out)
struct MatData
{
    int Type;
    int Depth;
    int Channel;
    int Width;
    int Height;
    BOOL Cont;
    void* BitmapData;
};

struct Status
{
    int Width;
    int Height;
    int64_t FrameCount;
    double FrameRate;
};

struct QrData
{
    int CodeLength;
    void* Code;
    int FrameLength;
    int* FrameX;
    int* FrameY;
    BOOL DrawFrame;
    int FrameWidth;
    BOOL DrawCode;
    double FontScale;
    unsigned char FrameColorR, FrameColorG, FrameColorB;
    unsigned char TextColorR, TextColorG, TextColorB;
};

static_assert(sizeof(MatData) == 32 && offsetof(MatData, BitmapData) == 24, "MatData layout");
static_assert(sizeof(Status) == 24 && offsetof(Status, FrameRate) == 16, "Status layout");
static_assert(sizeof(QrData) == 72 && offsetof(QrData, DrawFrame) == 40 &&
              offsetof(QrData, FontScale) == 56 && offsetof(QrData, TextColorB) == 69, "QrData layout");

//---- instance
struct Instance
{
    cv::VideoCapture Reader;
    cv::VideoWriter Writer;
    cv::Size WriterSize;
    double FrameRateOverride = 0;   // SetFrameRate, for sources reporting 0 fps
    cv::Mat ReadFrame;              // last frame from Read (BitmapData of slot 6)
    cv::Mat Result;                 // last filter result (BitmapData of the filters)
    std::string QrCode;
    int QrX[4] = {0}, QrY[4] = {0};
};

//---- helpers
static bool ToMat(const MatData* d, cv::Mat& m)
{
    if (d == nullptr || d->BitmapData == nullptr || d->Width <= 0 || d->Height <= 0 ||
        d->Channel < 1 || d->Channel > 4 || d->Depth < 0 || d->Depth > 6) {
        return false;
    }
    // Copy at once: the caller's buffer is only pinned during the call.
    m = cv::Mat(d->Height, d->Width, CV_MAKETYPE(d->Depth, d->Channel), d->BitmapData).clone();
    return true;
}

static void FromMat(cv::Mat& m, MatData* d)
{
    if (!m.isContinuous()) {
        m = m.clone();
    }
    d->Depth = m.depth();
    d->Channel = m.channels();
    d->Type = m.type();
    d->Width = m.cols;
    d->Height = m.rows;
    d->Cont = 1;
    d->BitmapData = m.data;
}

static void ToGray(const cv::Mat& src, cv::Mat& dst)
{
    switch (src.channels()) {
        case 3: cv::cvtColor(src, dst, cv::COLOR_BGR2GRAY); break;
        case 4: cv::cvtColor(src, dst, cv::COLOR_BGRA2GRAY); break;
        default: dst = src; break;
    }
}

// Runs one filter: input Mat from the MatData, result back into it.
template <typename F>
static BOOL Filter(void* self, MatData* d, F f)
{
    if (self == nullptr) {
        return 0;
    }
    try {
        Instance* p = static_cast<Instance*>(self);
        cv::Mat src, dst;
        if (!ToMat(d, src)) {
            return 0;
        }
        f(src, dst);
        p->Result = dst;
        FromMat(p->Result, d);
        return 1;
    } catch (...) {
        return 0;
    }
}

//---- slots 1-13: instance, reader, writer
static void Destroy(void* self)
{
    delete static_cast<Instance*>(self);
}

static void CloseReader(void* self)
{
    if (self == nullptr) {
        return;
    }
    try {
        Instance* p = static_cast<Instance*>(self);
        p->Reader.release();
        p->FrameRateOverride = 0;
    } catch (...) {
    }
}

template <typename T>
static BOOL OpenWithRetry(void* self, const T& source, int retry)
{
    if (self == nullptr) {
        return 0;
    }
    try {
        Instance* p = static_cast<Instance*>(self);
        CloseReader(self);
        for (int i = 0; i < (retry < 1 ? 1 : retry); i++) {
            if (i > 0) {
                usleep(200 * 1000);
            }
            if (p->Reader.open(source)) {
                return 1;
            }
        }
        return 0;
    } catch (...) {
        return 0;
    }
}

static BOOL OpenReader(void* self, const char* url, int retry)
{
    if (url == nullptr) {
        return 0;
    }
    return OpenWithRetry(self, std::string(url), retry);
}

static BOOL OpenWebReader(void* self, int index, int retry)
{
    return OpenWithRetry(self, index, retry);
}

static BOOL GetStatus(void* self, Status* s)
{
    if (self == nullptr || s == nullptr) {
        return 0;
    }
    try {
        Instance* p = static_cast<Instance*>(self);
        if (!p->Reader.isOpened()) {
            return 0;
        }
        s->Width = (int)p->Reader.get(cv::CAP_PROP_FRAME_WIDTH);
        s->Height = (int)p->Reader.get(cv::CAP_PROP_FRAME_HEIGHT);
        double count = p->Reader.get(cv::CAP_PROP_FRAME_COUNT);
        s->FrameCount = count > 0 ? (int64_t)count : 0;
        double fps = p->Reader.get(cv::CAP_PROP_FPS);
        s->FrameRate = p->FrameRateOverride > 0 ? p->FrameRateOverride : (fps > 0 ? fps : 0);
        return 1;
    } catch (...) {
        return 0;
    }
}

static BOOL Read(void* self, MatData* d)
{
    if (self == nullptr || d == nullptr) {
        return 0;
    }
    *d = MatData();
    try {
        Instance* p = static_cast<Instance*>(self);
        if (!p->Reader.isOpened() || !p->Reader.read(p->ReadFrame) || p->ReadFrame.empty()) {
            return 0;
        }
        FromMat(p->ReadFrame, d);
        return 1;
    } catch (...) {
        return 0;
    }
}

static BOOL OpenWriter(void* self, const char* file, int fourcc, double fps, int w, int h, BOOL color)
{
    if (self == nullptr || file == nullptr || w <= 0 || h <= 0) {
        return 0;
    }
    try {
        Instance* p = static_cast<Instance*>(self);
        p->Writer.release();
        uint32_t u = (uint32_t)fourcc;
        // FFmpeg has no WMV3 encoder; WMV2 is the nearest it can write.
        if (u == (uint32_t)cv::VideoWriter::fourcc('W', 'M', 'V', '3')) {
            u = (uint32_t)cv::VideoWriter::fourcc('W', 'M', 'V', '2');
        }
        p->WriterSize = cv::Size(w, h);
        return p->Writer.open(file, (int)u, fps > 0 ? fps : 30, p->WriterSize, color != 0) ? 1 : 0;
    } catch (...) {
        return 0;
    }
}

static void CloseWriter(void* self)
{
    if (self == nullptr) {
        return;
    }
    try {
        static_cast<Instance*>(self)->Writer.release();
    } catch (...) {
    }
}

// Writes a Mat of any 8-bit channel count, fitted to the writer's size and colour.
static BOOL WriteFrame(Instance* p, const cv::Mat& src)
{
    if (!p->Writer.isOpened() || src.empty()) {
        return 0;
    }
    cv::Mat m;
    switch (src.channels()) {
        case 1: cv::cvtColor(src, m, cv::COLOR_GRAY2BGR); break;
        case 4: cv::cvtColor(src, m, cv::COLOR_BGRA2BGR); break;
        default: m = src; break;
    }
    if (m.size() != p->WriterSize) {
        cv::resize(m, m, p->WriterSize);
    }
    p->Writer.write(m);
    return 1;
}

// Writes the last frame read.
static void Write(void* self)
{
    if (self == nullptr) {
        return;
    }
    try {
        Instance* p = static_cast<Instance*>(self);
        WriteFrame(p, p->ReadFrame);
    } catch (...) {
    }
}

static BOOL WriteMat32(void* self, MatData* d)
{
    if (self == nullptr) {
        return 0;
    }
    try {
        cv::Mat m;
        if (!ToMat(d, m)) {
            return 0;
        }
        return WriteFrame(static_cast<Instance*>(self), m);
    } catch (...) {
        return 0;
    }
}

static BOOL SeekTimeMs(void* self, double ms)
{
    if (self == nullptr || ms < 0) {
        return 0;
    }
    try {
        Instance* p = static_cast<Instance*>(self);
        return p->Reader.isOpened() && p->Reader.set(cv::CAP_PROP_POS_MSEC, ms) ? 1 : 0;
    } catch (...) {
        return 0;
    }
}

static BOOL SeekIndex(void* self, long long index)
{
    if (self == nullptr || index < 0) {
        return 0;
    }
    try {
        Instance* p = static_cast<Instance*>(self);
        return p->Reader.isOpened() && p->Reader.set(cv::CAP_PROP_POS_FRAMES, (double)index) ? 1 : 0;
    } catch (...) {
        return 0;
    }
}

static BOOL SetFrameRate(void* self, double fps)
{
    if (self == nullptr || fps <= 0) {
        return 0;
    }
    try {
        Instance* p = static_cast<Instance*>(self);
        if (!p->Reader.isOpened()) {
            return 0;
        }
        p->Reader.set(cv::CAP_PROP_FPS, fps);   // cameras may refuse; GetStatus reports fps anyway
        p->FrameRateOverride = fps;
        return 1;
    } catch (...) {
        return 0;
    }
}

//---- slots 14-23: filters
// ReverseH is the menu's Up and Down, ReverseV its Left and Right.
static BOOL ReverseH(void* self, MatData* d)
{
    return Filter(self, d, [](cv::Mat& s, cv::Mat& r) { cv::flip(s, r, 0); });
}

static BOOL ReverseV(void* self, MatData* d)
{
    return Filter(self, d, [](cv::Mat& s, cv::Mat& r) { cv::flip(s, r, 1); });
}

static BOOL Invert(void* self, MatData* d)
{
    return Filter(self, d, [](cv::Mat& s, cv::Mat& r) {
        cv::bitwise_not(s, r);
        if (s.channels() == 4) {   // keep alpha
            int from_to[] = {3, 3};
            cv::mixChannels(&s, 1, &r, 1, from_to, 1);
        }
    });
}

static BOOL Dilation(void* self, MatData* d)
{
    return Filter(self, d, [](cv::Mat& s, cv::Mat& r) { cv::dilate(s, r, cv::Mat()); });
}

static BOOL Erosion(void* self, MatData* d)
{
    return Filter(self, d, [](cv::Mat& s, cv::Mat& r) { cv::erode(s, r, cv::Mat()); });
}

static BOOL RgbToGray(void* self, MatData* d)
{
    return Filter(self, d, [](cv::Mat& s, cv::Mat& r) { ToGray(s, r); });
}

static BOOL GrayToBinary(void* self, MatData* d)
{
    return Filter(self, d, [](cv::Mat& s, cv::Mat& r) {
        cv::Mat g;
        ToGray(s, g);
        cv::threshold(g, r, 0, 255, cv::THRESH_BINARY | cv::THRESH_OTSU);
    });
}

static void GrayToBinaryByThreshold(void* self, MatData* d, int threshold)
{
    Filter(self, d, [threshold](cv::Mat& s, cv::Mat& r) {
        cv::Mat g;
        ToGray(s, g);
        cv::threshold(g, r, threshold, 255, cv::THRESH_BINARY);
    });
}

static BOOL BinaryLabeling(void* self, MatData* d)
{
    return Filter(self, d, [](cv::Mat& s, cv::Mat& r) {
        cv::Mat g, labels;
        ToGray(s, g);
        int n = cv::connectedComponents(g, labels, 8, CV_32S);
        // Background black, each label its own colour.
        std::vector<cv::Vec3b> colors(n);
        cv::RNG rng(12345);
        for (int i = 1; i < n; i++) {
            colors[i] = cv::Vec3b(rng.uniform(64, 256), rng.uniform(64, 256), rng.uniform(64, 256));
        }
        r.create(g.size(), CV_8UC3);
        for (int y = 0; y < r.rows; y++) {
            const int* l = labels.ptr<int>(y);
            cv::Vec3b* o = r.ptr<cv::Vec3b>(y);
            for (int x = 0; x < r.cols; x++) {
                o[x] = colors[l[x]];
            }
        }
    });
}

// min/max: 1 byte for a grey Mat, else 3 bytes in R, G, B order (the Mat is BGR or BGRA).
static void InRange(void* self, MatData* d, const unsigned char* min, const unsigned char* max)
{
    if (min == nullptr || max == nullptr) {
        return;
    }
    Filter(self, d, [min, max](cv::Mat& s, cv::Mat& r) {
        if (s.channels() == 1) {
            cv::inRange(s, cv::Scalar(min[0]), cv::Scalar(max[0]), r);
        } else {
            cv::inRange(s, cv::Scalar(min[2], min[1], min[0], 0), cv::Scalar(max[2], max[1], max[0], 255), r);
        }
    });
}

//---- slot 24: QR code
static BOOL GetQrCode(void* self, MatData* d, QrData* q)
{
    if (self == nullptr || q == nullptr) {
        return 0;
    }
    Instance* p = static_cast<Instance*>(self);
    p->QrCode.clear();
    q->CodeLength = 0;
    q->Code = &p->QrCode[0];
    q->FrameLength = 0;
    q->FrameX = p->QrX;
    q->FrameY = p->QrY;
    try {
        cv::Mat img, gray;
        if (!ToMat(d, img)) {
            return 0;
        }
        ToGray(img, gray);
        if (gray.depth() != CV_8U) {
            return 0;
        }

        // Corners from OpenCV.
        std::vector<cv::Point> corners;
        std::vector<cv::Point2f> found;
        if (cv::QRCodeDetector().detect(gray, found) && found.size() == 4) {
            for (const auto& c : found) {
                corners.push_back(cv::Point(cvRound(c.x), cvRound(c.y)));
            }
        }

        // Decoding from zbar (its outline serves when OpenCV found no corners).
        zbar::ImageScanner scanner;
        scanner.set_config(zbar::ZBAR_NONE, zbar::ZBAR_CFG_ENABLE, 0);
        scanner.set_config(zbar::ZBAR_QRCODE, zbar::ZBAR_CFG_ENABLE, 1);
        zbar::Image zimg(gray.cols, gray.rows, "Y800", gray.data, (unsigned long)gray.total());
        if (scanner.scan(zimg) > 0) {
            zbar::Image::SymbolIterator sym = zimg.symbol_begin();
            p->QrCode = sym->get_data();
            if (corners.empty()) {
                for (int i = 0; i < sym->get_location_size(); i++) {
                    corners.push_back(cv::Point(sym->get_location_x(i), sym->get_location_y(i)));
                }
            }
        }
        zimg.set_data(nullptr, 0);

        bool any = !corners.empty() || !p->QrCode.empty();

        int n = (int)corners.size() > 4 ? 4 : (int)corners.size();
        for (int i = 0; i < n; i++) {
            p->QrX[i] = corners[i].x;
            p->QrY[i] = corners[i].y;
        }
        q->FrameLength = n;
        q->CodeLength = (int)p->QrCode.size();
        q->Code = &p->QrCode[0];

        // Draw into the Mat when asked; a grey Mat becomes BGR so the colours show.
        bool drawFrame = q->DrawFrame && !corners.empty();
        bool drawCode = q->DrawCode && !p->QrCode.empty();
        if ((drawFrame || drawCode) && img.channels() == 1) {
            cv::cvtColor(img, img, cv::COLOR_GRAY2BGR);
        }
        if (drawFrame) {
            cv::Scalar c(q->FrameColorB, q->FrameColorG, q->FrameColorR, 255);
            cv::polylines(img, corners, true, c, q->FrameWidth > 0 ? q->FrameWidth : 1, cv::LINE_AA);
        }
        if (drawCode) {
            cv::Scalar c(q->TextColorB, q->TextColorG, q->TextColorR, 255);
            cv::Point at(0, 0);
            if (!corners.empty()) {
                at = cv::boundingRect(corners).tl();
            }
            double scale = q->FontScale > 0 ? q->FontScale : 1.0;
            int baseline = 0;
            cv::Size ts = cv::getTextSize(p->QrCode, cv::FONT_HERSHEY_SIMPLEX, scale, 2, &baseline);
            at.y = at.y - 5 < ts.height ? ts.height : at.y - 5;
            cv::putText(img, p->QrCode, at, cv::FONT_HERSHEY_SIMPLEX, scale, c, 2, cv::LINE_AA);
        }
        // The Mat is handed back in every case, so the caller always gets an output Type.
        p->Result = img;
        FromMat(p->Result, d);
        return any ? 1 : 0;
    } catch (...) {
        return 0;
    }
}

//---- export
extern "C" __attribute__((visibility("default"))) int CreateInstance(void** buffer, int size)
{
    void* table[] = {
        nullptr,
        (void*)&Destroy,
        (void*)&OpenReader,
        (void*)&OpenWebReader,
        (void*)&CloseReader,
        (void*)&GetStatus,
        (void*)&Read,
        (void*)&OpenWriter,
        (void*)&CloseWriter,
        (void*)&Write,
        (void*)&WriteMat32,
        (void*)&SeekTimeMs,
        (void*)&SeekIndex,
        (void*)&SetFrameRate,
        (void*)&ReverseH,
        (void*)&ReverseV,
        (void*)&Invert,
        (void*)&Dilation,
        (void*)&Erosion,
        (void*)&RgbToGray,
        (void*)&GrayToBinary,
        (void*)&GrayToBinaryByThreshold,
        (void*)&BinaryLabeling,
        (void*)&InRange,
        (void*)&GetQrCode,
    };
    const int count = (int)(sizeof(table) / sizeof(table[0]));
    if (buffer == nullptr || size < count) {
        return count;
    }
    try {
        table[0] = new Instance();
    } catch (...) {
        return 0;
    }
    for (int i = 0; i < count; i++) {
        buffer[i] = table[i];
    }
    return count;
}
