"""Stand-in for the anomaly-detection plugin (a trained feature model) that PythonImageAnomalyDetector (004) runs
through service_process.py. The trained model cannot be had, so each image is scored by its per-pixel difference
to the training mean image given in the init JSON:
    trainingFeaturesFilePath (train_feat_mean.npz): its first array is the mean training image, H x W or H x W x C
    trainingScoresFilePath (train_scores.npz): the largest value of its first array is the difference scored 255
featureIndexesFilePath, analyzingMode and device only steer the real model. Each input PNG gives one output PNG:
an 8-bit, single-channel score map of the input's size. PNGs are decoded and encoded here with zlib and numpy."""
import struct
import zlib

import numpy as np

_mean = None
_scale = 255.0


def initialize(params):
    global _mean, _scale
    with np.load(params['trainingFeaturesFilePath']) as features:
        _mean = _gray(features[features.files[0]])
    with np.load(params['trainingScoresFilePath']) as scores:
        top = float(np.max(scores[scores.files[0]]))
    _scale = top if top > 0 else 255.0


def process(images):
    return [encode_png(score_map(decode_png(image))) for image in images]


def score_map(image):
    gray = _gray(image)
    h, w = gray.shape
    mean = _mean[np.arange(h) * _mean.shape[0] // h][:, np.arange(w) * _mean.shape[1] // w]  # nearest-neighbour fit
    return np.clip(np.abs(gray - mean) * (255.0 / _scale), 0, 255).astype(np.uint8)


def _gray(array):
    array = np.asarray(array, dtype=np.float64)
    return array.mean(axis=2) if array.ndim == 3 else array


def decode_png(data):
    pos, idat = 8, []
    while pos < len(data):
        length, kind = struct.unpack('>I4s', data[pos:pos + 8])
        body = data[pos + 8:pos + 8 + length]
        pos += 12 + length
        if kind == b'IHDR':
            width, height, depth, color = struct.unpack('>IIBB', body[:10])
        elif kind == b'IDAT':
            idat.append(body)
    channels = {0: 1, 2: 3, 4: 2, 6: 4}[color]
    bpp = channels * depth // 8
    stride = width * bpp
    raw = np.frombuffer(zlib.decompress(b''.join(idat)), np.uint8).reshape(height, stride + 1)
    out = np.zeros((height + 1, stride), np.uint8)  # row 0: the zero row above the image
    for y in range(height):
        kind, line, up = raw[y, 0], raw[y, 1:], out[y]
        if kind == 0:
            out[y + 1] = line
        elif kind == 1:
            out[y + 1] = np.cumsum(line.reshape(-1, bpp), axis=0, dtype=np.uint64).reshape(-1) % 256
        elif kind == 2:
            out[y + 1] = line + up
        else:
            row, line, up = [0] * stride, line.tolist(), up.tolist()
            for i in range(stride):
                a = row[i - bpp] if i >= bpp else 0
                b = up[i]
                if kind == 3:
                    row[i] = (line[i] + (a + b) // 2) & 255
                else:
                    c = up[i - bpp] if i >= bpp else 0
                    p = a + b - c
                    pa, pb, pc = abs(p - a), abs(p - b), abs(p - c)
                    row[i] = (line[i] + (a if pa <= pb and pa <= pc else b if pb <= pc else c)) & 255
            out[y + 1] = row
    pixels = out[1:] if depth == 8 else out[1:].view('>u2')
    return pixels.reshape(height, width, channels)


def encode_png(gray):
    height, width = gray.shape
    raw = np.hstack([np.zeros((height, 1), np.uint8), gray]).tobytes()  # filter type 0 on every row

    def chunk(kind, body):
        return struct.pack('>I', len(body)) + kind + body + struct.pack('>I', zlib.crc32(kind + body))
    return (b'\x89PNG\r\n\x1a\n' + chunk(b'IHDR', struct.pack('>IIBBBBB', width, height, 8, 0, 0, 0, 0))
            + chunk(b'IDAT', zlib.compress(raw)) + chunk(b'IEND', b''))
