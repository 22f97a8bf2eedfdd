"""Stand-in for the text-detection plugin (a deep-learning OCR reader with its pre- and post-processing) that
PythonImageTextDetector (004) runs through service_process.py. The trained reader cannot be had, so text is read
with the Tesseract command line (`tesseract` on PATH, with the traineddata of the configured languages): each
input PNG gives one UTF-8 JSON block {"items": [{"x", "y", "width", "height", "text", "probability"}]}, one item
per text line, its box the union of the line's word boxes and its probability the mean word confidence (0..1).
The init JSON gives "languages" (e.g. ["ja", "en"]); "useGpu" and "batchSize" only steer the real reader."""
import json
import os
import subprocess
import tempfile

_TESSERACT_LANGUAGES = {'ja': 'jpn', 'en': 'eng'}
_languages = 'eng'


def initialize(params):
    global _languages
    _languages = '+'.join(_TESSERACT_LANGUAGES.get(code, code) for code in params.get('languages') or ['en'])


def process(images):
    return [json.dumps({'items': read_lines(image)}, ensure_ascii=False).encode('utf-8') for image in images]


def read_lines(png):
    handle, path = tempfile.mkstemp(suffix='.png')
    try:
        with os.fdopen(handle, 'wb') as file:
            file.write(png)
        tsv = subprocess.run(['tesseract', path, '-', '-l', _languages, 'tsv'], capture_output=True, check=True,
                             env=dict(os.environ, OMP_THREAD_LIMIT='1')).stdout  # OpenMP threads only slow it
    finally:
        os.remove(path)
    lines = {}
    for row in tsv.decode('utf-8').splitlines()[1:]:
        cells = row.split('\t')
        # level, page, block, paragraph, line, word, left, top, width, height, conf, text
        if len(cells) == 12 and cells[0] == '5' and cells[11].strip():
            lines.setdefault(tuple(cells[1:5]), []).append(cells)
    items = []
    for words in lines.values():
        boxes = [[int(v) for v in word[6:10]] for word in words]
        x, y = min(b[0] for b in boxes), min(b[1] for b in boxes)
        items.append({'x': x, 'y': y,
                      'width': max(b[0] + b[2] for b in boxes) - x, 'height': max(b[1] + b[3] for b in boxes) - y,
                      'text': ' '.join(word[11] for word in words),
                      'probability': sum(max(float(word[10]), 0) for word in words) / len(words) / 100})
    return items
